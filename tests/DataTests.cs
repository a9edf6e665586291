using UnityEngine;
using Xunit;

/// <summary>The data tables, loaded through the game's own loading (GameManager.Awake), answer the lookups the jobs rest on.</summary>
public class DataTests
{
    [Fact]
    public void TablesLoadAndTheLookupsGiveSensibleAnswers()
    {
        var gm = new GameObject("GameManager").AddComponent<GameManager>();

        var hero = gm.GetMasterCharacterData("1");
        Assert.Equal(1f, hero.list[0].n);
        Assert.True(double.Parse(hero.list[1].str) > 0 && double.Parse(hero.list[2].str) > 0);
        var member2 = gm.GetMasterCharacterData("2");
        var member3 = gm.GetMasterCharacterData("3");
        Assert.True(double.Parse(member3.list[2].str) > double.Parse(member2.list[2].str));
        Assert.Null(gm.GetMasterCharacterData("99"));
        Assert.NotNull(gm.GetSkillMember("2"));

        // Evolve rows: below the first, at one, and past the last.
        Assert.Equal(1f, gm.GetEvolveDpsRate(1));
        Assert.True(gm.GetEvolveDpsRate(10) > 1f);
        Assert.Equal(9, gm.GetLevelEvolveNextMember(1));
        Assert.Equal(24, gm.GetLevelEvolveNextMember(10));
        Assert.Equal(4999, gm.GetLevelEvolveNextMember(100000));
        Assert.True(gm.IsEvolve(10));
        Assert.False(gm.IsEvolve(11));
        Assert.True(gm.GetEvolveCostRate(9) > 1f);
        Assert.Equal(0f, gm.GetSkillValueHero(1, 1));
        Assert.True(gm.GetSkillValueHero(100000, 4) > 0f);

        // Skill level for a member level, and back.
        Assert.Equal(0, gm.GetSkillLvOfMember(1));
        Assert.Equal(1, gm.GetSkillLvOfMember(gm.GetLvMemberWithSkillLevel(1)));
        Assert.True(gm.GetLvMemberWithSkillLevel(2) > gm.GetLvMemberWithSkillLevel(1));

        // Texts through ChangeLang (the language column its Awake picks).
        new GameObject("ChangeLang").AddComponent<ChangeLang>();
        Assert.NotEqual("", ChangeLang.GetText(Common.Member_Id, "2"));
        Assert.NotEqual("", ChangeLang.GetCommon("704"));
        Assert.Contains("[%A]", ChangeLang.GetCommon("3301"));
    }
}
