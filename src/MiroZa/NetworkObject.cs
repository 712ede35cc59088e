/*
 * Moves networked characters along NavMesh paths toward positions the server sends. NextMovePos
 * records the start and target, builds a corner list, and restarts the RunMove coroutine. RunMove
 * advances a distance counter each frame and places the object at that distance along the corners.
 * It stops at the end of the path, on stun, or when no ObjectData is attached. isRunning reports
 * movement from the coroutine handle, and the OPC subclass also checks moveFlag.
 */
namespace MiroZa
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.AI;

	public class NetworkObjectNPC : MonoBehaviour 
	{
		private Transform _transform;

		private GameObject _gameObject;
		public ObjectData objData;

		#region [이동의 경로점 을 포함하는 데이터]
		public class MoveData
		{
			public float _startTime;
			public Vector3 _startPos = Vector3.zero;
			public Vector3 _endPos = Vector3.zero;

			public float _startAngle;
			public float _endAngle;
			public float _moveSpeed;

			public Vector3[] _corners;
		}

		public MoveData moveData = new MoveData();
		#endregion

		protected Coroutine _moveCoroutine;

		public MOVE_FLAG moveFlag{ get; set; }

		/*
		* @brief 다음위치로 이동
		*/
		public void NextMovePos(Vector3 pos, float angle, float fSpeed)
		{
			if (_transform == null)
				_transform = transform;
					
			if (_gameObject == null)
				_gameObject = gameObject;
					
			moveData._startPos = _transform.position;
			moveData._startAngle = _transform.eulerAngles.y;

			moveData._startTime = Time.time;
			moveData._endPos = pos;
			moveData._endAngle = angle;

		    moveData._moveSpeed = fSpeed;

			

			if (path == null)
				path = new NavMeshPath();

			// When no path is found, the corners become a straight two-point line from the start
			// position to the target.
			if (NavMesh.CalculatePath(moveData._startPos, moveData._endPos, NavMesh.AllAreas, path))
			{
                
                moveData._corners = path.corners;
			}
			else
			{

				if (path.status != NavMeshPathStatus.PathComplete)
					Debug.Log("Path Fail");

				moveData._corners = new Vector3[2] { moveData._startPos, moveData._endPos };
			}

			// If the object is inactive, the move data is still updated but no coroutine starts,
			// so the object does not move.
			if (_gameObject.activeSelf == false)
			{
				Debug.Log("Disable GameObject");
				return;
			}

		

			if (_moveCoroutine != null)
				StopCoroutine("RunMove");

			_moveCoroutine = StartCoroutine("RunMove");
		}

		#region 이동관련 코루틴
		/// <summary>
		/// Each frame, the walk spends moveDist segment by segment until a segment is longer than
		/// what remains. For example, with segment lengths 3 and 5 and moveDist 4, the first
		/// segment uses 3, and the position lands 1/5 of the way along the second.
		/// </summary>
		private IEnumerator RunMove()
		{

			if (moveData._corners == null)
			{
				_moveCoroutine = null;
				yield break;
			}

			if (moveData._corners.Length <= 1)
			{
				_moveCoroutine = null;
				yield break;
			}

			float moveDist = 0.0f;

			while (true)
			{
				
				_transform.rotation = Quaternion.RotateTowards(_transform.rotation, Quaternion.AngleAxis(moveData._endAngle, Vector3.up), 360.0f * Time.deltaTime);

				if (objData != null)
				{
					// move_speed is scaled by 1/10000. A move_speed of 10000 with fSpeed 4 gives 4
					// units per second.
					moveDist += moveData._moveSpeed * ((objData.status.move_speed / 10000.0f)) * Time.deltaTime;
				}
				else
				{
					moveDist += moveData._moveSpeed * Time.deltaTime;
				}

				Vector3 resultPos = moveData._corners[0];

				float pathLength = 0.0f;
				float moveLength = moveDist;

				int i = 0;
				float lerp = 0;
				for (i = 0; i < moveData._corners.Length - 1; ++i)
				{
					pathLength = (moveData._corners[i + 1] - moveData._corners[i]).magnitude;
					lerp = Mathf.Clamp((moveLength / pathLength), 0.0f, 1.0f);
					resultPos = Vector3.Lerp(moveData._corners[i], moveData._corners[i + 1], moveLength / pathLength);

					if (pathLength > moveLength)
						break;

					moveLength -= pathLength;
				}

				transform.position = resultPos;

				// The loop ran through the final segment with the ratio clamped to 1, so the
				// target has been reached.
				if (i == moveData._corners.Length - 1 && lerp == 1.0f)
					break;

				// Without ObjectData, the loop ends after the first frame's step, so the object
				// advances only once.
				if (objData != null)
				{
					if ((objData.GState & G_STATE.GE_STUN) > 0)
						break;
				}
				else
					break;

                yield return null;
			}

			// Snaps to the exact target angle, because RotateTowards may not have finished
			// turning.
			_transform.rotation = Quaternion.AngleAxis(moveData._endAngle, Vector3.up);


			_moveCoroutine = null;
		}


		private IEnumerator RunRotate()
		{


			iTween.RotateTo(_gameObject, iTween.Hash(
					"y", moveData._endAngle
					,"time", 0.1f
					, "easetype", iTween.EaseType.linear
					, "looptype", iTween.LoopType.none
					)
				);
			yield break;
		}
		#endregion

		#region [함수 오버로딩]
		public void NextMovePos(Vector3 pos, float angle)
		{
			NextMovePos(pos, angle, 4.0f);
		}
		#endregion

		void Awake()
		{
			moveFlag = MOVE_FLAG.MF_LAST;
		}

		// Use this for initialization
		protected void Start() 
		{
			_transform = transform;
			_gameObject = gameObject;
			path = new NavMeshPath();
		}

		public virtual bool isRunning()
		{
			if (_moveCoroutine != null)
				return true;

			return false;
		}
		
		// Update is called once per frame
		protected void Update() 
		{
		}

		void LateUpdate()
		{
		}

		private NavMeshPath path;
	}

	public class NetworkObjectOPC : NetworkObjectNPC
	{
		

		// Use this for initialization
		void Start() 
		{
			base.Start();
		}
		
		// Update is called once per frame
		void Update() 
		{
			base.Update();
		}

		/// <summary>
		/// moveFlag 0 counts as moving even when no coroutine runs. Awake sets it to MF_LAST.
		/// </summary>
		public override bool isRunning()
		{
			if (moveFlag == 0)  // 이동중
				return true;

			if (_moveCoroutine != null)
				return true;

			return false;
		}
	}
}
