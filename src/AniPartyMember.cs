/*
 * After StartAttack(true), Update adds frame time and, each time the total reaches timePlayAni,
 * calls the member's Attack, shows the next sprite in lstSprite and resets the timer, returning to
 * the first sprite after the last.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AniPartyMember : MonoBehaviour {
	public List<Sprite> lstSprite = new List<Sprite>();
	public float timePlayAni;
	public float timeFrame;
	private float currentFrame;
	private int id;
	private bool playframe;
	private bool _attack;
	private SpriteRenderer spriteRenderer;
	private PartyMember member;
	private bool _startAttack;
	void Awake(){
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		member = gameObject.GetComponent<PartyMember>();
	}

	void Start () {
		id = 0;
		playframe = false;
		_attack = false;
	}

	public void StartAttack(bool b){
		_startAttack = b;
	}

	// Update is called once per frame
	void Update () {
		if (_startAttack){
			currentFrame += Time.deltaTime;
			if (!playframe && currentFrame >= timePlayAni){
				member.Attack(timePlayAni);
				spriteRenderer.sprite = lstSprite[id];
				id++;
				currentFrame =0;
				if (id >= lstSprite.Count){
					id = 0;
				}
			}
		}
	}
}
