/*
 * Slides the destination object to targetPos when it spawns. On arrival it turns the right wall
 * back on, adds level-specific movement or obstacle animations chosen by the saved Level, and sets
 * the game to the wait state. Later, when Game sets destinationCanMove, it slides back to its
 * starting x, spends one basicChances, advances Level, flags a win and destroys itself. Both moves
 * use moveSpeed and the same arrival test.
 */
using UnityEngine;
using DG.Tweening;

public class Destination : MonoBehaviour {

	/// <summary>
	/// Rebuilt every frame from defaultX and the current y, so the return move is purely
	/// horizontal.
	/// </summary>
	private Vector3 backPos;
	public Vector2 targetPos;
	private bool moveToTarget;
	/// <summary>
	/// Taken in Start before any movement, so the return trip ends at the spawn x.
	/// </summary>
	private float defaultX;
	/// <summary>
	/// Units per second. MoveTowards caps each step at deltaTime times this value.
	/// </summary>
	private float moveSpeed = 10f;

	// Use this for initialization
	void Start () {
		// The right wall stays off until the arrival step turns it back on.
		moveToTarget = true;
		Game.Instance ().rightWall.SetActive (false);
		defaultX = this.transform.position.x;
	}
	
	// Update is called once per frame
	void Update () {
		if (moveToTarget)
		{
			Vector2 curPos = this.transform.position;
			// Assigning a Vector2 back to position sets z to 0.
			Vector2 tempPos = Vector3.MoveTowards(curPos,targetPos,Time.deltaTime*moveSpeed);
			this.transform.position = tempPos;

			// Arrival is detected when this frame's step is at most 0.01. MoveTowards returns the
			// target once it is within reach, so the next frame moves 0 and passes. For example,
			// with 0.005 left, the object moves 0.005, passes, and snaps exactly.
			if ((curPos - tempPos).magnitude <= 0.01f) {
				this.transform.position = targetPos;
                Game.Instance ().rightWall.SetActive (true);
                if (PlayerPrefs.GetInt("Level") == 3)
                {
                    gameObject.AddComponent<LeftRightMove>();
                }
				// For the listed levels, these branches need the named children on this object.
				// Each found child must have an Animator.
				if (PlayerPrefs.GetInt ("Level") == 2 ||
					PlayerPrefs.GetInt ("Level") == 14 ||
					PlayerPrefs.GetInt ("Level") == 18) {
					this.gameObject.transform.Find ("障碍 (1)").gameObject.GetComponent <Animator>().SetBool ("move", true);
					this.gameObject.transform.Find ("障碍").gameObject.GetComponent<Animator> ().SetBool ("move", true);
				}

                if(PlayerPrefs.GetInt("Level") == 6 || PlayerPrefs.GetInt("Level") == 7)
                {
                     this.gameObject.transform.Find ("障碍").gameObject.GetComponent<Animator>().SetBool("move",true);
                    Debug.Log("开始动画");
                }

                if (PlayerPrefs.GetInt("Level") == 8 || PlayerPrefs.GetInt("Level")==10|| PlayerPrefs.GetInt("Level") == 9)
                {
                    this.gameObject.transform.Find("阻挡 (1)").gameObject.GetComponent<Animator>().SetBool("move", true);
                    this.gameObject.transform.Find("阻挡").gameObject.GetComponent<Animator>().SetBool("move", true);
                    Debug.Log("开始动画");
                }

                if (PlayerPrefs.GetInt("Level") == 13 || PlayerPrefs.GetInt("Level") == 20)
                {
                    // Uses a scene-wide GameObject.Find, not a child lookup, so this object may
                    // sit anywhere in the scene.
                    GameObject.Find("小框").gameObject.GetComponent<Animator>().SetBool("move", true);
                    Debug.Log("开始动画");
                }
                if (PlayerPrefs.GetInt("Level") == 15)
                {
                    GameObject.Find("小框 (1)").gameObject.GetComponent<Animator>().SetBool("move", true);
                    Debug.Log(GameObject.Find("小框 (1)").gameObject.GetComponent<Animator>());
                }
				// Cleared so the arrival block runs only once. Game then waits in the wait state.
				moveToTarget = false;
				Game.Instance ().gameState = SmallGameState.wait;
			}
		}

		if (Game.Instance().destinationCanMove)
		{
			// 轴碰撞肉之后，位置重置，关卡++，生命次数--
			Game.Instance ().rightWall.gameObject.SetActive(false);
			// Same y as now and z 0, so only x changes on the way back.
			backPos = new Vector3(defaultX,this.transform.position.y,0);
			Vector2 curPos = this.transform.position;
			Vector2 tempPos = Vector3.MoveTowards(curPos,backPos, Time.deltaTime * moveSpeed);
			this.transform.position = tempPos;
			// Same arrival test as the entry move.
			if ((curPos - tempPos).magnitude <= 0.01f)
			{
				this.transform.position = backPos;
				// 生命值减少
				int life = PlayerPrefs.GetInt("basicChances");
				life--;
				PlayerPrefs.SetInt("basicChances",life);
				// 关卡值增加
				PlayerPrefs.SetInt("Level",PlayerPrefs.GetInt("Level")+1);
				// Cleared before Destroy so this block does not run again. Destroy takes effect at
				// the end of the frame.
				Game.Instance().destinationCanMove = false;
				Game.Instance().isWin = true;
				Destroy(this.gameObject);
			}
		}
	}
}
