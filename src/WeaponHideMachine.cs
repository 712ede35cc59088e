/*
 * Hides a character's weapon objects while an animator state is active and shows them again at its
 * end. OnStateEnter caches CharEvents and builds the list of objects to toggle. The base class's
 * Start and Finish steps then hide and show that list, either through CharEvents' hide and show
 * routines or by switching the objects on and off.
 */
using UnityEngine;

public class WeaponHideMachine : FireEventStateMachine
{
    /// <summary>
    /// When false, every SkinnedMeshRenderer under the animated object is hidden, replacing any
    /// meshes set in the inspector.
    /// </summary>
    public bool isWeapon = true;
    /// <summary>
    /// Chooses the CharEvents hide and show routines instead of SetActive; this is used only when a
    /// CharEvents component was found.
    /// </summary>
    public bool isEffect = false;
    public SkinnedMeshRenderer[] arrHideMesh;

    CharEvents _charEvents;

    GameObject[] _weaponList;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_charEvents == null)
        {
            _charEvents = animator.GetComponent<CharEvents>();
        }

        // The list is rebuilt on every state entry. If there are no meshes to use, it falls back
        // to child objects tagged "WEAPON".
        if (isWeapon == false)
        {
            arrHideMesh = animator.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        }
        if(arrHideMesh!=null && arrHideMesh.Length>0)
        {
            _weaponList = new GameObject[arrHideMesh.Length];
            for (int i =0; i<arrHideMesh.Length; i++)
            {
                _weaponList[i] = arrHideMesh[i].gameObject;
            }
        }
        else
        {
            _weaponList = CommonUtil.FindChildTagAll(animator.gameObject.transform, "WEAPON");
        }

        // The base call comes after the list is built, so the hide and show steps driven by the
        // base class already have it.
        base.OnStateEnter(animator, stateInfo, layerIndex);
    }

    protected override bool Start()
    {
        // If the base class rejects the start, nothing is hidden, and the false result is passed
        // on.
        if (!base.Start())
        {
            return false;
        }
        if(_weaponList!=null)
        {
            if (isEffect == true&&_charEvents!=null)
            {
                for(int i = 0; i < _weaponList.Length; i++)
                {
                     _charEvents.StartHideObject(_weaponList[i]);
                }
            }
            else
            {
                for(int i = 0; i < _weaponList.Length; i++)
                {
                     _weaponList[i].gameObject.SetActive(false);
                }
            }
        }
        return true;
    }


    protected override bool Finish()
    {
        // If the base class rejects the finish, the objects stay hidden.
        if (!base.Finish())
        {
            return false;
        }
        if (_weaponList != null)
        {
            if (isEffect == true && _charEvents != null)
            {
                for (int i = 0; i < _weaponList.Length; i++)
                {
                     _charEvents.StartShowObject(_weaponList[i]);
                }
            }
            else
            {
                for (int i = 0; i < _weaponList.Length; i++)
                {
                     _weaponList[i].gameObject.SetActive(true);
                }
            }
        }

        return true;
    }
}
