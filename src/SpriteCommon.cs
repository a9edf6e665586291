/*
 * An empty MonoBehaviour with no members or behaviour.
 */
using UnityEngine;


public class SpriteCommon : MonoBehaviour {

}
