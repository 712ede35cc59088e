/*
 * Companion variant of MonsterAI. With no target, it keeps near the player, either at a formation
 * slot from SupportGroupPos or by loosely following. With a target in range, it attacks through
 * the inherited RunAttack without weighing skills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterAI_Volunteer : MonsterAI
{
	/// <summary>
	/// -1 means free following; any other value is a formation slot index.
	/// </summary>
	public int posIndex = -1;
	
	protected override IEnumerator Running()
	{
		_target = null;

		// 목표 지점
		Vector3 dest = Vector3.zero;
		// 플레이어 위치
		Vector3 movePos = ObjectManager.instance.playerObject.gameObject.transform.position;

		while ((_objectData.GState & 1L) == 0)
		{
			CheckTarget();

			if (_target == null)
			{
				// 사거리 내의 타겟이 없어서 자율이동
				// 대열이동일 경우에는 미리 계산된 대열 지점으로
				Vector3 posPlayer = transform.position;
				if (posIndex != -1)
				{
					posPlayer = SupportGroupPos.instance.getPos(posIndex);
					if (Vector3.Distance(posPlayer, transform.position) > 0.1f)
						Move(posPlayer);
					else
						Stop();
				}
				else
				{
					posPlayer = transform.position;
					if (ObjectManager.instance.playerObject != null && ObjectManager.instance.playerObject.gameObject != null)
						posPlayer = ObjectManager.instance.playerObject.gameObject.transform.position;

					// Two thresholds give slack: movePos jumps to the player only once they are
					// over 4 units away, and the companion walks until within 3 of that point,
					// stopping short of the player.
					if (Vector3.Distance(posPlayer, transform.position) > 4f)
						movePos = posPlayer;

					if (Vector3.Distance(movePos, transform.position) > 3f)
						Move(movePos);
					else
						Stop();
				}
            }
			else
			{
				// 타겟이 있어서 타겟으로 이동
				if (_target.gameObject != null)
				{
					dest = _target.gameObject.transform.position;
				}

				if(Vector3.Distance(dest, transform.position) < attackRange)
				{
					// 타겟이 사거리 이내에 있어서 스킬 사용
					Stop();
					_runAttack = StartCoroutine("RunAttack");
					while (_runAttack != null)
					{
						yield return null;
					}
				}
				else
				{
					Move(dest);
				}
			}
            
			yield return null;
        }

		yield return new WaitForSeconds(3f);
		CommonUtil.SendMSG("OnRecvDeadObject", _objectData.nOID);

		ObjectManager.instance.RemoveObject(_objectData.nOID);
	}

	protected override void Stop()
	{
        base.Stop();

        // Turns the obstacle back off after the base enables it, so a stopped companion does not
        // carve the NavMesh and the next Move goes straight to the agent.
        _obstacle.enabled = false;
    }
}
