/*
 * Turns placeholder models that were animated in a PlayableDirector timeline into live monsters
 * once the timeline is no longer playing. While the director plays, the game UI is hidden. On the
 * first frame it is not playing, each entry gets a new object with MonsterAI, CharAnimator and
 * ObjectData, which is registered with ObjectManager, and the model is parented under it. The UI
 * is then shown again, and this object switches itself off.
 */
using UnityEngine;
using LantaRex;

public class CinemaMonster : MonoBehaviour
{
   UnityEngine.Playables.PlayableDirector _cinema;
   /// <summary>
   /// Set after the monsters have been created, so creation runs only once.
   /// </summary>
   bool _create;
   [System.Serializable]
   public class MonsterInfo
   {
      public GameObject obj;
      /// <summary>
      /// Used both as the monster's charID and npcID and in the new object's name.
      /// </summary>
      public int index;
   }
   public MonsterInfo[] Monsters;

   // Start is called before the first frame update
   void Start()
   {
      _cinema = GetComponent<UnityEngine.Playables.PlayableDirector>();
   }

   // Update is called once per frame
   void Update()
   {
      if(_create)
         return;

      if( _cinema.state == UnityEngine.Playables.PlayState.Playing && UIGame.instance != null)
      {
         UIGame.instance.gameObject.SetActive(false);
      }

      // This also holds before the director has started, so if it is not yet playing on the first
      // Update the monsters are created immediately.
      if( _cinema.state != UnityEngine.Playables.PlayState.Playing )
      {
         GameObject objMonster = null;
         for(int i=0; i<Monsters.Length; i++)
         {
            objMonster = new GameObject("CinemaMonster"+Monsters[i].index.ToString());
            MonsterAI newmonster = objMonster.AddComponent<MonsterAI>();
            
            ObjectData newData = new ObjectData();

            // The new object's CharAnimator drives the placeholder's own Animator.
            newData.animator = objMonster.AddComponent<CharAnimator>();
            newData.animator.animator = Monsters[i].obj.GetComponent<Animator>();
            newData.animator.SetHash();

            newData.charID = Monsters[i].index;
            newData.status = new CharacterStatus();
            newData.szName = objMonster.name;
            newData.nOID = ObjectManager.instance.GetUID();
            ObjectManager.instance.AddObject(newData.nOID, newData);
            newData.gameObject = objMonster;
            newmonster.objectData = newData;

           newmonster.npcID = Monsters[i].index;
            objMonster.transform.position = Monsters[i].obj.transform.position;
            objMonster.transform.rotation = Monsters[i].obj.transform.rotation;
            objMonster.transform.localScale = Vector3.one;

            // Points the model's CharEvents at the new object id, so events raised by the model's
            // animations refer to the registered monster.
            CharEvents ev = Monsters[i].obj.GetComponent<CharEvents>();
            if(ev!=null)
            {
               ev.nOID = newData.nOID;
            }

            // The model becomes a child of the new monster object, which was placed at the model's
            // world pose, and is then passed to CommonUtil.InitTransform.
            Monsters[i].obj.transform.parent = objMonster.transform;
            CommonUtil.InitTransform(Monsters[i].obj.transform);
         }

            if (UIGame.instance != null)
            {
                UIGame.instance.gameObject.SetActive(true);
            }
            this.gameObject.SetActive(false);
            _create = true;
      }
   }
}
