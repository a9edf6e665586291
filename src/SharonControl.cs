/*
 * Moves a Spine-animated character between grid positions with a parabolic hop and plays its dig
 * animation. It also holds the board through CreateBox.staticScripts.IsDelay while the character
 * is busy. Move sets the target and the jump duration, turns the character and starts the jumpup
 * animation; after 0.05 s the starMove coroutine arms the jump state. Update then interpolates x
 * and z, integrates a separate y height under scaled gravity and switches to jumpdown near the
 * end. On landing, EndJump snaps to the target, and checkblockmove waits for blocks to stop before
 * clearing IsDelay. OpenResultArtifact and ReturnGame keep IsDelay set, and SetPos releases it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using Com.LuisPedroFonseca.ProCamera2D;

public class SharonControl : MonoBehaviour {

	[SpineAnimation]
	public string wait;

	[SpineAnimation]
	public string tap;

	[SpineAnimation]
	public string jumpup;

	[SpineAnimation]
	public string jumpdown;


	private SkeletonAnimation skeletonAnimation;

	/// <summary>
	/// Move overwrites this for every jump: 0.3 s when y is below 2, otherwise 0.3 + (y − 1) × 0.1,
	/// so y = 3 gives 0.5 s.
	/// </summary>
	public float jumpDuration = 0.5f;		//	Total duration of the jump animation

	public float jumpDistance = 1f;         //	Distance of the jump
	
	private bool jumping;					//	True if the character is jumping
	
	private float jumpStartVelocityY;		//	Velocity of the jump at the begining
	
	public static SharonControl staticScripts;

	private bool checkblockmove;

	private bool _isDig;

	private float currentTimeBack;

	private float timeBack = 0.6f;

	/// <summary>
	/// Scales gravity both in the launch speed and in the fall acceleration, so changing it changes
	/// the arc height but not where the arc ends.
	/// </summary>
	private int height1 = 4;



	// Use this for initialization
	void Start () {

		// The static reference exists only after Start has run.
		staticScripts = this;
		Time.timeScale = timescale;
		skeletonAnimation = GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.SetAnimation(0, wait, true);

	}

	void Update () {

		if (_isDig) {
			currentTimeBack += Time.deltaTime;
			if(currentTimeBack >= timeBack){
				skeletonAnimation.loop = true;
				skeletonAnimation.AnimationName = wait;
				skeletonAnimation.Reset();
				_isDig = false;
			}
		}


		// After a landing, this polls every frame until CreateBox reports no moving blocks. Only
		// then does it release IsDelay, and only if no result panel is open and no return to the
		// game is under way.
		if (checkblockmove) {

			if(!CreateBox.staticScripts.IsMoveBlock()){

				checkblockmove = false;
				if(!_isopen){

					if(!_returngame){


						CreateBox.staticScripts.IsDelay = false;


					}
					
				}
			}
		}

		if (jumping) {
			jumpProgress = time / jumpDuration;

				// Switches to the landing animation once 0.2 s or less remain; jumdown makes this
				// happen once per jump.
				if((jumpDuration - time) <= 0.2 && !jumdown){
						jumdown = true;
						skeletonAnimation.loop = false;
						skeletonAnimation.AnimationName = jumpdown;
						skeletonAnimation.Reset();
					}




				// Clamping to exactly 1.0 lets the equality test below fire on the final frame.
				if(jumpProgress > 1.0f){

					jumping = false;
					jumpProgress = 1.0f;

				}





				// Lerp supplies x and z; y is replaced by the integrated height so the path arcs.
				Vector3 newpos = Vector3.Lerp(startPoint, targetPoint, jumpProgress);
				newpos.y = height;


				transform.position = newpos;



				// EndJump snaps to targetPoint, and checkblockmove then hands control to the block
				// check on the next frame.
				if(jumpProgress == 1)
				{
					EndJump();

					checkblockmove = true;

				}
			
				height = height + velocityY * Time.deltaTime;


				// Launch speed −jumpDuration × g × 4 and acceleration 2 × g × 4 make the rise peak
				// at half the duration and come back to the start height at the end. With g.y =
				// −9.81 and 0.5 s, speed 19.62 and acceleration −78.48 give a peak at 0.25 s.
				velocityY = velocityY + Time.deltaTime * Physics.gravity.y * height1 * 2;

			
				time += Time.deltaTime;

		}

	}







	
	//	Interpolation variables
	Vector3 startPoint;
	Vector3 targetPoint;
	float time;				//	Current time of the jump
	float jumpProgress;			//	Progress of the jumping (0 - 1)
	float velocityY;            //  Trajectory on Y axis
	bool jumdown;
	float height;




	//  After the jump is over
	void EndJump() {
		skeletonAnimation.loop = true;
		skeletonAnimation.AnimationName = wait;
		skeletonAnimation.Reset();
		// The final facing comes from the isleft flag given to Move, not from the direction of
		// travel.
		if(_isleft){
			gameObject.transform.eulerAngles = new Vector3(0,0,0);
		}else{
			gameObject.transform.eulerAngles = new Vector3(0,180,0);
		}

		transform.position = targetPoint;

	}


	
	/// <summary>
	/// Plays tap once; Update restores the looping wait animation after timeBack (0.6 s), and Move
	/// cancels that pending restore.
	/// </summary>
	public void Dig(){
		_isDig = true;
		currentTimeBack = 0f;
		skeletonAnimation.loop = false;
		skeletonAnimation.AnimationName = tap;
		skeletonAnimation.Reset();
	}



	bool _isopen;

	/// <summary>
	/// Passing true holds IsDelay on. Passing false releases it only when no landing check, jump or
	/// return to the game is pending.
	/// </summary>
	public void OpenResultArtifact(bool isopen){

		_isopen = isopen;

		if(_isopen){

			CreateBox.staticScripts.IsDelay = true;
		}else{
			
			if(!checkblockmove && !jumping && !_returngame){
				

				CreateBox.staticScripts.IsDelay = false;

			}


		}

	}

	bool _returngame;

	/// <summary>
	/// Ends any jump and pending block check at once by snapping to the last target, and keeps
	/// IsDelay on until SetPos clears _returngame.
	/// </summary>
	public void ReturnGame(){

		EndJump ();

		_returngame = true;
		jumping = false;
		checkblockmove = false;

		CreateBox.staticScripts.IsDelay = true;

	}






	bool _isleft;
	bool _isMove;
	bool _jumDown;
	Vector3 pos;

	/// <summary>
	/// Waits 0.05 s after the jumpup animation starts, then fills in the state that Update reads
	/// and sets jumping last.
	/// </summary>
	IEnumerator starMove(){
		yield return new WaitForSeconds(0.05f);
		
		
		jumpStartVelocityY = -jumpDuration * Physics.gravity.y * height1;
		
		
		startPoint = transform.position;
		targetPoint = pos;
		time = 0f;
		jumpProgress = 0f;
		
		
		velocityY = jumpStartVelocityY;
		height = startPoint.y;
		jumdown = false;
		
		jumping = true;
	}

	public float timescale = 1f;

	public void Move(Vector3 newpos, bool isleft, int y)
	{

		if (skeletonAnimation != null) {
			_isDig = false;
			_jumDown = false;
			// Positions are shifted 0.8 units down; SetPos uses the same offset, so standing and
			// landing spots match.
			pos = newpos - new Vector3 (0, 0.8f, 0);
			skeletonAnimation.loop = false;
			_isleft = isleft;

			// Uses rotation 0 when the target has a smaller x, and 180 otherwise.
			if(transform.position.x > newpos.x){
				gameObject.transform.eulerAngles = new Vector3(0,0,0);
			}else{
				gameObject.transform.eulerAngles = new Vector3(0,180,0);
			}




			
			
			skeletonAnimation.AnimationName = jumpup;
			skeletonAnimation.Reset();

			if(y < 2){
				jumpDuration = 0.3f;
			}else{
				jumpDuration = 0.3f + (y - 1) * 0.1f;
			}

			StartCoroutine(starMove());
			Time.timeScale = timescale;
		}

	}

	/// <summary>
	/// Places the character directly without a jump, clears _returngame and releases IsDelay.
	/// </summary>
	public void SetPos(Vector3 pos, bool isleft){
		_returngame = false;
		transform.position = pos - new Vector3(0, 0.8f, 0);

		if(isleft){
			gameObject.transform.eulerAngles = new Vector3(0,0,0);
		}else{
			gameObject.transform.eulerAngles = new Vector3(0,180,0);
		}

		CreateBox.staticScripts.IsDelay = false;
	}

}
