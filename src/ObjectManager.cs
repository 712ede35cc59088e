/*
 * Keeps the client's registry of world objects by oID and of players by pID, and runs the gameplay
 * queries and status maths that read it. Objects enter through AddObject and AddPlayer. HideObject
 * queues an object for removal, Update counts that delay down and calls RemoveObject, RemoveObject
 * returns reusable body models to gameObjectPool, and FixedUpdate destroys pooled models after 300
 * seconds. Target searches, a hit-shape test and a randomised damage formula all scan _objectList.
 * Player and monster stats are built from the class, item, NPC and skill tables. The static
 * instance exists only between Awake and OnDestroy, and many members also need playerData to be
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine;
using LantaRex;
using VelveVio;
using MiroZa;

public class ObjectManager : MonoBehaviour
{
	/// <summary>
	/// Pairs a pooled model with the unscaled time it entered the pool; FixedUpdate compares t
	/// against Time.unscaledTime to expire the entry after 300 seconds.
	/// </summary>
	public class GameObjectInfo
	{
		public GameObject obj;

		public float t;
	}

	/// <summary>
	/// Holds the seconds left before Update removes a hidden object; HideObject always starts it at
	/// 2 and Update subtracts Time.deltaTime each frame.
	/// </summary>
	private class removeInfo
	{
		public float _time = 2f;
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so both static accessors return null before the
	/// component wakes and after it is destroyed.
	/// </summary>
	private static ObjectManager _instance = null;

	private int _hitCheckSkillIndex;

	/// <summary>
	/// Starts at 1, the same default GetDamage uses for skillLevel.
	/// </summary>
	private int _hitCheckSkillLevel = 1;

	private bool _isSingleMode;

	/// <summary>
	/// Every world object by oID, including the local player's own object. All target and area
	/// searches iterate this map, so any object not registered here is invisible to them.
	/// </summary>
	private Dictionary<int, ObjectData> _objectList = new Dictionary<int, ObjectData>();

	/// <summary>
	/// Player records by pID. Sorted by key, so enumeration, as in GetAllMyPlayer, follows
	/// ascending pID. AddObject, AddPlayer and RemoveObject cross-delete between this map and
	/// _objectList through nPID and nOID.
	/// </summary>
	private SortedDictionary<int, PlayerData> _pcObjectList = new SortedDictionary<int, PlayerData>();

	private Dictionary<int, PlayerData> _pvpRankList = new Dictionary<int, PlayerData>();

	/// <summary>
	/// Inactive body models keyed by bodyFilePath. RemoveObject appends to it and FixedUpdate
	/// destroys entries older than 300 seconds; a key stays in the map even after its list empties.
	/// </summary>
	public Dictionary<string, List<GameObjectInfo>> gameObjectPool = new Dictionary<string, List<GameObjectInfo>>();

	public bool isInstancePlay;

	private Dictionary<int, PlayerData> _otherPlayerList = new Dictionary<int, PlayerData>();

	public bool invinMode;

	/// <summary>
	/// Objects waiting for delayed removal. HideObject adds to it, ShowObject cancels an entry, and
	/// Update removes expired ones.
	/// </summary>
	private Dictionary<int, removeInfo> _removeObjectList = new Dictionary<int, removeInfo>();

	/// <summary>
	/// Localised strings by index, loaded once through SetStringData and read through getText.
	/// </summary>
	private Dictionary<int, string> _textData = new Dictionary<int, string>();

	private int _playerUID;

	/// <summary>
	/// Scratch list reused by FixedUpdate so expired entries are gathered before any are removed
	/// from the list being scanned; it is cleared after each pool key.
	/// </summary>
	private List<GameObjectInfo> removeRes = new List<GameObjectInfo>();

	public int tempTeleportIndex;

	/// <summary>
	/// Source of oIDs for summoned objects; CreateSummonNPC post-decrements it, so the first summon
	/// gets -5000, the next -5001, and so on.
	/// </summary>
	private int summonCount = -5000;

	public Dictionary<int, int> SystemGuideList = new Dictionary<int, int>();

	/// <summary>
	/// Source of GetUID values; the first call returns -2000, then -2001, and so on.
	/// </summary>
	private int monsterUID = -2000;

	/// <summary>
	/// Both static accessors return the same field.
	/// </summary>
	public static ObjectManager isInstance => _instance;

	public static ObjectManager instance => _instance;

	public bool isSingleMode
	{
		get
		{
			return _isSingleMode;
		}
		set
		{
			_isSingleMode = value;
		}
	}

	public int hitCheckSkillIndex
	{
		get
		{
			return _hitCheckSkillIndex;
		}
		set
		{
			_hitCheckSkillIndex = value;
		}
	}

	public int hitCheckSkillLevel
	{
		get
		{
			return _hitCheckSkillLevel;
		}
		set
		{
			_hitCheckSkillLevel = value;
		}
	}

	public PlayerData playerData
	{
		get;
		set;
	}

	/// <summary>
	/// Null whenever playerData is null; playerGameObject and GetCurrentPlayer chain the same
	/// checks one step further.
	/// </summary>
	public ObjectData playerObject
	{
		get
		{
			if (playerData == null)
			{
				return null;
			}
			return playerData.objectData;
		}
	}

	public GameObject playerGameObject
	{
		get
		{
			if (playerObject == null)
			{
				return null;
			}
			return playerObject.gameObject;
		}
	}

	public int playerUID
	{
		get
		{
			return _playerUID;
		}
		set
		{
			_playerUID = value;
		}
	}

	public Dictionary<int, PlayerData> pvpRankList => _pvpRankList;

	public Dictionary<int, PlayerData> otherPlayerList => _otherPlayerList;

	/// <summary>
	/// Builds a fresh list on each read, so callers may reorder or trim it. Entries are ordered by
	/// ascending status.pvp_rank, and every entry must have an objectData with a status.
	/// </summary>
	public List<PlayerData> getPvPRank
	{
		get
		{
			var arr = new List<PlayerData>(_pvpRankList.Values);
			arr.Sort((PlayerData a, PlayerData b) =>
			{
				int result;
				if (a.objectData.status.pvp_rank < b.objectData.status.pvp_rank)
				{
					result = -1;
				}
				else
				{
					result = 1;
				}
				return result;
			});
			return arr;
		}
	}

	public Dictionary<int, ObjectData> objectList => _objectList;

	public SortedDictionary<int, PlayerData> pcObjectList => _pcObjectList;

	public Dictionary<int, string> textData => _textData;

	/// <summary>
	/// Resolves a string index and then applies two substitutions. A missing index yields the
	/// literal "none". When playerData is set, every "[0]" becomes the player's name. The
	/// two-character sequence backslash-n then becomes a real newline. For example, a stored "Hi
	/// [0]\n" with a player named Hero returns "Hi Hero" followed by a line break.
	/// </summary>
	public string getText(int index)
	{
		string value;
		if (!_textData.TryGetValue(index, out value))
		{
			value = "none";
		}
		if (playerData != null)
		{
			value = value.Replace("[0]", playerData.szName);
		}
		return value.Replace("\\n", "\n");
	}

	/// <summary>
	/// Loads only while _textData is empty, so a second call is ignored even when it holds
	/// different data. Dictionary.Add throws ArgumentException if strList repeats an index.
	/// </summary>
	public void SetStringData(List<XML_String> strList)
	{
		if (_textData.Count > 0)
		{
			return;
		}
		int num = 0;
		while (true)
		{
			if (num < strList.Count)
			{
				_textData.Add(strList[num].index, strList[num].path);
				num++;
				continue;
			}
			return;
		}
	}

	/// <summary>
	/// Returns null for an unknown oID instead of throwing; most callers here test for that null.
	/// </summary>
	public ObjectData GetObject(int oID)
	{
		ObjectData value;
		if (_objectList.TryGetValue(oID, out value))
		{
			return value;
		}
		return null;
	}

	/// <summary>
	/// Moves this manager's own transform to the nearest NavMesh point within 100 units, or to pos
	/// itself when none is found. The returned vector is the input pos unchanged, not the sampled
	/// point.
	/// </summary>
	public Vector3 MovePos(Vector3 pos)
	{
		Vector3 vector = pos;
		NavMeshHit navMeshHit;
		if (NavMesh.SamplePosition(vector, out navMeshHit, 100f, -1))
		{
			base.transform.position = navMeshHit.position;
		}
		else
		{
			base.transform.position = vector;
		}
		return vector;
	}

	/// <summary>
	/// Only warns: it posts a system chat line once the item count reaches MY_INVENTORY_COUNT and
	/// does not stop the pickup. It reads the static instance's playerData, which must be set.
	/// </summary>
	private void _CheckInventory()
	{
		int num = instance.playerData.itemList.Count;
		if (instance.playerData.MY_INVENTORY_COUNT <= num)
		{
			MonoSingleton<ChatManager>.instance.RecvChat(6, "System", "가방이 부족합니다.");
		}
	}

	/// <summary>
	/// Announces an item that is already present in playerData.itemList; an unknown itemUID does
	/// nothing. The grade picks the colour tag, the [url=itemUID:...] wrapper lets the chat line
	/// link back to the item, and the item is also pushed to the game UI's drop list.
	/// </summary>
	public void GetDropItem(long itemUID)
	{
		ItemData value = null;
		if (playerData.itemList.TryGetValue(itemUID, out value))
		{
			var stringBuilder = new System.Text.StringBuilder();
			switch (value.grade)
			{
			// Any grade outside 1 to 6, including 0, lands here and gets an extra marker appended
			// to the message.
			default:
				stringBuilder.AppendFormat("[FF007F][url=itemUID:{0}][{1}][/url][-] 아이템을 획득하였습니다.(디폴트)", itemUID, value.item_name);
				break;
			case 1:
				stringBuilder.AppendFormat("[ffffff][url=itemUID:{0}][{1}][/url][-] 아이템을 획득하였습니다.", itemUID, value.item_name);
				break;
			case 2:
				stringBuilder.AppendFormat("[FFE400][url=itemUID:{0}][{1}][/url][-] 아이템을 획득하였습니다.", itemUID, value.item_name);
				break;
			case 3:
				stringBuilder.AppendFormat("[1DDB16][url=itemUID:{0}][{1}][/url][-] 아이템을 획득하였습니다.", itemUID, value.item_name);
				break;
			case 4:
				stringBuilder.AppendFormat("[2478FF][url=itemUID:{0}][{1}][/url][-] 아이템을 획득하였습니다.", itemUID, value.item_name);
				break;
			case 5:
				stringBuilder.AppendFormat("[5F00FF][url=itemUID:{0}][{1}][/url][-] 아이템을 획득하였습니다.", itemUID, value.item_name);
				break;
			case 6:
				stringBuilder.AppendFormat("[FF5E00][url=itemUID:{0}][{1}][/url][-] 아이템을 획득하였습니다.", itemUID, value.item_name);
				break;
			}
			string text = stringBuilder.ToString();
			MonoSingleton<ChatManager>.instance.RecvChat(6, "System", text);
			UIGame.instance.AddDropItem(value);
		}
	}

	/// <summary>
	/// Spawns between 1 and 3 coin effects, since the int overload of Random.Range excludes its
	/// upper bound. Each coin is placed one unit along +x from the drop point and tagged with the
	/// owner id.
	/// </summary>
	public void CreateItemCoin(int drop_owner_id, Vector3 vDropPos)
	{
		GameObject gameObject = MonoSingleton<ResourceManager>.instance.LoadEffect("Assets/Design/Fx/Prefabs/Scene_Fx/drop_Coin.prefab") as GameObject;
		int num = UnityEngine.Random.Range(1, 4);
		for (int i = 0; i < num; i++)
		{
			gameObject = UnityEngine.Object.Instantiate<GameObject>(gameObject, Vector3.zero, Quaternion.identity);
			gameObject.transform.localPosition = new Vector3(vDropPos.x + 1f, vDropPos.y, vDropPos.z);
			gameObject.transform.localRotation = Quaternion.identity;
			ItemDropItem component = gameObject.GetComponent<ItemDropItem>();
			component.SetOwner(drop_owner_id);
		}
	}

	/// <summary>
	/// Coins are always spawned. itemType 1 adds a weapon marker at (+1, 0, +1) and 2 adds an armor
	/// marker at (0, 0, +1). Any other value, including the 3 that CheckRewardItem assigns to
	/// accessories and the 0 it uses for unknown items, produces coins only.
	/// </summary>
	public void CreateItemDrop(byte drop_Type, int itemType, int drop_owner_id, Vector3 vDropPos)
	{
		CreateItemCoin(drop_owner_id, vDropPos);
		if (itemType == 1)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(MonoSingleton<ResourceManager>.instance.LoadEffect("Assets/Design/Fx/Prefabs/Scene_Fx/drop_Weapon.prefab") as GameObject, Vector3.zero, Quaternion.identity);
			gameObject.transform.localPosition = new Vector3(vDropPos.x + 1f, vDropPos.y, vDropPos.z + 1f);
			gameObject.transform.localRotation = Quaternion.identity;
			ItemDropItem component = gameObject.GetComponent<ItemDropItem>();
			component.SetOwner(drop_owner_id);
		}
		else if (itemType == 2)
		{
			GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(MonoSingleton<ResourceManager>.instance.LoadEffect("Assets/Design/Fx/Prefabs/Scene_Fx/drop_Armor.prefab") as GameObject, Vector3.zero, Quaternion.identity);
			gameObject2.transform.localPosition = new Vector3(vDropPos.x, vDropPos.y, vDropPos.z + 1f);
			gameObject2.transform.localRotation = Quaternion.identity;
			ItemDropItem component2 = gameObject2.GetComponent<ItemDropItem>();
			component2.SetOwner(drop_owner_id);
		}
	}

	/// <summary>
	/// drop_OID must be registered, because the position is read straight from GetObject's result.
	/// The item's main_type string maps to 1 (weapon), 2 (armor) or 3 (accessory), and an item
	/// missing from the table keeps 0.
	/// </summary>
	public void CheckRewardItem(byte drop_Type, int drop_OID, int drop_item_index, int drop_owner_oid)
	{
		_CheckInventory();
		Vector3 pos = GetObject(drop_OID).orgPos.pos;
		// Besides returning pos unchanged, this call snaps the manager's transform onto the
		// NavMesh near the drop.
		pos = MovePos(pos);
		XML_Item_Table xML_Item_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
		XML_Item value;
		int itemType = 0;
		if (xML_Item_Table.mapItem.TryGetValue(drop_item_index, out value))
		{
			if (value.main_type == "ic_Weapon")
			{
				itemType = 1;
			}
			else if (value.main_type == "ic_Armor")
			{
				itemType = 2;
			}
			else if (value.main_type == "ic_Accessory")
			{
				itemType = 3;
			}
		}
		CreateItemDrop(drop_Type, itemType, drop_owner_oid, pos);
	}

	/// <summary>
	/// Hides an object now and removes it about two seconds later. An OverrideDisable component in
	/// the hierarchy takes over the disabling; otherwise the object is deactivated. An object whose
	/// animator is active, whose hp is above 0 and whose GState low bit is clear gets hp 0 and that
	/// bit set. A removal that is already queued keeps its remaining time.
	/// </summary>
	public void HideObject(int oID)
	{
		ObjectData value;
		if (_objectList.TryGetValue(oID, out value))
		{
			if (value.gameObject != null)
			{
				OverrideDisable componentInChildren = value.gameObject.GetComponentInChildren<OverrideDisable>();
				if (componentInChildren == null)
				{
					value.gameObject.SetActive(value: false);
				}
				else
				{
					componentInChildren.RunDisable();
				}
			}
			if (value.animator != null && value.animator.gameObject.activeSelf && value.status.cur_hp > 0 && (value.GState & 1L) == 0L)
			{
				value.status.cur_hp = 0;
				value.GState |= 1L;
			}
			if (!_removeObjectList.ContainsKey(oID))
			{
				var removeInfo = new removeInfo();
				removeInfo._time = 2f;
				_removeObjectList.Add(oID, removeInfo);
			}
		}
	}

	/// <summary>
	/// Acts only on objects still waiting in _removeObjectList. It cancels the removal and
	/// reactivates the object, but leaves the hp and GState values that HideObject wrote.
	/// </summary>
	public void ShowObject(int oID)
	{
		if (_removeObjectList.ContainsKey(oID))
		{
			_removeObjectList.Remove(oID);
			ObjectData value;
			if (_objectList.TryGetValue(oID, out value) && value.gameObject != null)
			{
				value.gameObject.SetActive(value: true);
			}
		}
	}

	/// <summary>
	/// Unregisters one object and tears down its visuals. If the local player is targeting it, that
	/// target is cleared first. A player object also loses its PlayerData entry and model and
	/// broadcasts OnRecvRemovePlayer. A non-player with an animator may copy serverState into
	/// GState, and its body model is pooled. Finally the UI markers are shrunk, the root is
	/// destroyed and the oID is dropped.
	/// </summary>
	public void RemoveObject(int oID)
	{
		ObjectData value;
		if (_objectList.TryGetValue(oID, out value))
		{
			if (playerData != null && playerData.objectData != null && playerData.objectData.animator != null && playerData.objectData.animator._targetData == value)
			{
				playerData.objectData.animator._targetData = null;
			}
			if (value.nPID != 0)
			{
				PlayerData value2;
				if (_pcObjectList.TryGetValue(value.nPID, out value2))
				{
					value2.guardian_Index = 0;
					if (value2.gameObject != null)
					{
						UnityEngine.Object.Destroy(value2.gameObject);
					}
					CommonUtil.SendMSG("OnRecvRemovePlayer", value.nPID);
					_pcObjectList.Remove(value.nPID);
				}
			}
			else if (value.animator != null)
			{
				// When the server state has its low bit set and the local GState does not, hp is
				// zeroed and the whole serverState is copied into GState.
				if (value.animator.gameObject.activeSelf && (value.serverState & 1) > 0L && (value.GState & 1L) == 0L)
				{
					value.status.cur_hp = 0;
					value.GState = value.serverState;
				}
				// The body model is reparented under the manager before the root is destroyed
				// further down. Destroying a parent also destroys its children, so without this
				// step the pooled model would be lost.
				if (value.animator.animator != null && !string.IsNullOrEmpty(value.bodyFilePath))
				{
					value.animator.animator.transform.parent = base.transform;
					value.animator.animator.transform.localPosition = Vector3.zero;
					value.animator.animator.gameObject.SetActive(value: false);
					// Appends to the existing list for this bodyFilePath or creates one. Either
					// way the entry is stamped with unscaled time, so the 300-second expiry in
					// FixedUpdate ignores Time.timeScale.
					if (gameObjectPool.TryGetValue(value.bodyFilePath, out var value3))
					{
						var item = new GameObjectInfo();
						item.obj = value.animator.animator.gameObject;
						item.t = UnityEngine.Time.unscaledTime;
						value3.Add(item);
					}
					else
					{
						value3 = new List<GameObjectInfo>();
						var item2 = new GameObjectInfo();
						item2.obj = value.animator.animator.gameObject;
						item2.t = UnityEngine.Time.unscaledTime;
						value3.Add(item2);
						gameObjectPool.Add(value.bodyFilePath, value3);
					}
				}
			}
			// The gauge and position markers are scaled to zero rather than destroyed, so they are
			// hidden but not freed here.
			if (value.gageBar != null)
			{
				value.gageBar.transform.localScale = Vector3.zero;
			}
			if (value.objectPosUI != null)
			{
				value.objectPosUI.transform.localScale = Vector3.zero;
			}
			if (value.gameObject != null)
			{
				UnityEngine.Object.Destroy(value.gameObject);
			}
			_objectList.Remove(oID);
		}
	}

	/// <summary>
	/// Removes a player record by pID together with its linked object from _objectList. Unlike
	/// RemoveObject, it sends no OnRecvRemovePlayer message and never pools the body model.
	/// </summary>
	public void RemovePlayer(int pID)
	{
		PlayerData value;
		if (_pcObjectList.TryGetValue(pID, out value))
		{
			if (value.nOID != 0 && _objectList.TryGetValue(value.nOID, out var value2))
			{
				// playerData.objectData and its animator are dereferenced without null checks
				// here, so both must exist whenever playerData is set.
				if (playerData != null && playerData.objectData.animator._targetData == value2)
				{
					playerData.objectData.animator._targetData = null;
				}
				if (value2.gameObject != null)
				{
					UnityEngine.Object.Destroy(value2.gameObject);
				}
				if (value2.gageBar != null)
				{
					value2.gageBar.transform.localScale = Vector3.zero;
				}
				if (value2.objectPosUI != null)
				{
					value2.objectPosUI.transform.localScale = Vector3.zero;
				}
				_objectList.Remove(value.nOID);
			}
			value.guardian_Index = 0;
			if (value.gameObject != null)
			{
				UnityEngine.Object.Destroy(value.gameObject);
			}
			_pcObjectList.Remove(pID);
		}
	}

	/// <summary>
	/// Keys are copied first because RemoveObject deletes from _objectList, and changing a
	/// Dictionary while enumerating it throws InvalidOperationException. The local player's own oID
	/// is kept, which means playerData must not be null.
	/// </summary>
	public void RemoveObjectAll()
	{
		var list = new List<int>();
		foreach (KeyValuePair<int, ObjectData> objectList in _objectList)
		{
			if (objectList.Key != playerData.nOID)
			{
				list.Add(objectList.Key);
			}
		}
		int num = 0;
		while (true)
		{
			if (num < list.Count)
			{
				RemoveObject(list[num]);
				num++;
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// playerData is cleared before the loop, so RemovePlayer skips its target-clearing branch and
	/// the local player's own record is removed along with everyone else.
	/// </summary>
	public void RemovePlayerAll()
	{
		playerData = null;
		playerUID = 0;
		List<int> list = new List<int>();
		foreach (KeyValuePair<int, PlayerData> pcObjectList in _pcObjectList)
		{
			list.Add(pcObjectList.Key);
		}
		int num = 0;
		while (true)
		{
			if (num < list.Count)
			{
				RemovePlayer(list[num]);
				num++;
				continue;
			}
			break;
		}
	}

	public PlayerData GetPlayer(int pID)
	{
		PlayerData value;
		if (pcObjectList.TryGetValue(pID, out value))
		{
			return value;
		}
		return null;
	}

	/// <summary>
	/// Returns the same value as playerGameObject, with null whenever playerData or its objectData
	/// is missing.
	/// </summary>
	public GameObject GetCurrentPlayer()
	{
		if (playerData == null)
		{
			return null;
		}
		if (playerData.objectData == null)
		{
			return null;
		}
		return playerData.objectData.gameObject;
	}

	/// <summary>
	/// Replaces any existing entry for oID. If the old object's nPID is in _pcObjectList, that
	/// player record is dropped too, but no GameObject is destroyed. It always returns true.
	/// </summary>
	public bool AddObject(int oID, ObjectData data)
	{
		if (_objectList.ContainsKey(oID))
		{
			if (_pcObjectList.ContainsKey(_objectList[oID].nPID))
			{
				_pcObjectList.Remove(_objectList[oID].nPID);
			}
			_objectList.Remove(oID);
		}
		_objectList.Add(oID, data);
		return true;
	}

	/// <summary>
	/// Mirror of AddObject: replacing a pID also drops the old record's linked object from
	/// _objectList without destroying anything, and it always returns true.
	/// </summary>
	public bool AddPlayer(int pID, PlayerData data)
	{
		if (_pcObjectList.ContainsKey(pID))
		{
			if (_objectList.ContainsKey(_pcObjectList[pID].nOID))
			{
				_objectList.Remove(_pcObjectList[pID].nOID);
			}
			_pcObjectList.Remove(pID);
		}
		_pcObjectList.Add(pID, data);
		return true;
	}

	/// <summary>
	/// Results come in ascending pID order because _pcObjectList is a SortedDictionary.
	/// </summary>
	public List<PlayerData> GetAllMyPlayer()
	{
		var list = new List<PlayerData>();
		foreach (KeyValuePair<int, PlayerData> pcObjectList in _pcObjectList)
		{
			if (pcObjectList.Value.isMyPlayer)
			{
				list.Add(pcObjectList.Value);
			}
		}
		return list;
	}

	/// <summary>
	/// Picks the nearest valid target in front of the object, within sightRange. For the local
	/// player, a live user-selected target wins first, then a live counter-attack target. A
	/// non-player searcher considers only player objects, by straight-line distance. A player
	/// searcher skips NPCs and filters other players by PK rules, measuring NavMesh path length
	/// when a path exists. Returns null when nothing qualifies.
	/// </summary>
	public ObjectData GetForwardNearObject(Vector3 forward, int oID, float sightRange, int targetMonster = 0)
	{
		Vector3 a = Vector3.zero;
		ObjectData objectData = GetObject(oID);
		if (objectData == null)
		{
			return null;
		}
		if (objectData == playerObject)
		{
			if (objectData.animator.userSelectTargetData != null)
			{
				if ((playerObject.animator.userSelectTargetData.GState & 1L) == 0)
				{
					return playerObject.animator.userSelectTargetData;
				}
			}
			// A counter target whose GState low bit is set is dropped and the normal search
			// continues; otherwise it is returned at once.
			if (playerObject.playerData.CounterAttack == 1 && playerObject.animator.counterTargetData != null)
			{
				if ((playerObject.animator.counterTargetData.GState & 1L) > 0)
				{
					playerObject.animator.counterTargetData = null;
				}
				else
				{
					// If the PK flag's low bit is clear, a request to set it is sent to the
					// server. The local Pk_mode_type_flag itself is not changed here.
					if ((playerObject.playerData.Pk_mode_type_flag & 1) == 0)
					{
						int num = playerObject.playerData.Pk_mode_type_flag;
						num |= 1;
						Network_Send.Instance.C2G_PK_Mode_Type_flag(num);
					}
					return playerObject.animator.counterTargetData;
				}
			}
		}
		if (objectData.gameObject != null)
		{
			a = objectData.gameObject.transform.position;
		}
		ObjectData result = null;
		float num3 = 3.40282347E+38f;
		float num4 = 0f;
		NavMeshPath navMeshPath = new NavMeshPath();
		foreach (KeyValuePair<int, ObjectData> objectList in _objectList)
		{
			if (objectList.Key != oID && !objectList.Value.isObject)
			{
				if (objectData.nPID == 0)
				{
					// A negative dot product with the normalised direction means the candidate
					// lies more than 90 degrees off forward. A target exactly to the side gives 0
					// and is still accepted.
					if (objectList.Value.nPID == 0 || objectList.Value.isNPC || objectList.Value.gameObject == null || (objectList.Value.GState & 1) > 0 || Vector3.Dot(forward, (objectList.Value.gameObject.transform.position - a).normalized) < 0f)
					{
						continue;
					}
					num4 = Vector3.Distance(a, objectList.Value.gameObject.transform.position);
					if (num4 < sightRange && num4 < num3)
					{
						num3 = num4;
						result = objectList.Value;
					}
				}
				else
				{
					if (objectList.Value.gameObject == null || objectList.Value.isNPC || (objectList.Value.GState & 1) > 0)
					{
						continue;
					}
					// Rules for other players only. With buff_state bit 2 clear, the searcher
					// needs a nonzero AutoPkOption, and party members are skipped unless PK flag
					// bit 2 is set. Either side carrying GState bit 33554432, a level below
					// PkLimitLevel, or a target in a safe zone also excludes the target. With buff
					// bit 2 set, only the GState and level checks remain.
					if (objectList.Value.nPID != 0 && !objectList.Value.isMonster)
					{
						if ((objectData.buff_state & 2) == 0)
						{
							if (objectData.playerData.AutoPkOption == 0)
							{
								continue;
							}
							if (objectData.playerData.CheckPartyMember(objectList.Value.nPID) && (objectData.playerData.Pk_mode_type_flag & 2) == 0)
							{
								continue;
							}
							if ((objectData.GState & 33554432L) > 0 || (objectList.Value.GState & 33554432L) > 0 || objectList.Value.status.level < StarGateManager.instance.gameData.PkLimitLevel || (objectList.Value.animator != null && objectList.Value.animator.isSafeZone))
							{
								continue;
							}
						}
						else if ((objectList.Value.GState & 33554432L) > 0 || objectList.Value.status.level < StarGateManager.instance.gameData.PkLimitLevel)
						{
							continue;
						}
					}
					if (Vector3.Dot(forward, (objectList.Value.gameObject.transform.position - a).normalized) >= 0f)
					{
						// Path length is the sum of the corner-to-corner segments. For example,
						// corners (0,0,0), (3,0,0) and (3,0,4) give 3 + 4 = 7, where the straight
						// line would be 5. If no path can be calculated, the straight-line
						// distance is used instead.
						if (NavMesh.CalculatePath(a, objectList.Value.gameObject.transform.position, -1, navMeshPath))
						{
							num4 = 0f;
							for (int i = 0; i < navMeshPath.corners.Length - 1; i++)
							{
								num4 += Vector3.Distance(navMeshPath.corners[i], navMeshPath.corners[i + 1]);
							}
						}
						else
						{
							num4 = Vector3.Distance(a, objectList.Value.gameObject.transform.position);
						}
						if (num4 < sightRange && num4 < num3)
						{
							num3 = num4;
							result = objectList.Value;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Nearest valid target within sightRange in any direction. The user-selected shortcut applies
	/// only to the local player with buff_state bit 2 clear. Inactive GameObjects are skipped here,
	/// which GetForwardNearObject does not do. Returns null when nothing qualifies.
	/// </summary>
	public ObjectData GetNearObject(int oID, float sightRange, int targetMonster = 0)
	{
		Vector3 a = Vector3.zero;
		ObjectData objectData = GetObject(oID);
		if (objectData == null)
		{
			return null;
		}
		if (objectData == playerObject && (objectData.buff_state & 2) == 0 && objectData.animator.userSelectTargetData != null && (playerObject.animator.userSelectTargetData.GState & 1) == 0)
		{
			return playerObject.animator.userSelectTargetData;
		}
		if (objectData.gameObject != null)
		{
			a = objectData.gameObject.transform.position;
		}
		ObjectData result = null;
		float num = float.MaxValue;
		float num2 = 0f;
		NavMeshPath navMeshPath = new NavMeshPath();
		foreach (KeyValuePair<int, ObjectData> objectList in _objectList)
		{
			if (objectList.Key == oID || objectList.Value.isObject)
			{
				continue;
			}
			// A monster, or any non-player that is not an NPC, hunts NPCs and player objects using
			// plain straight-line distance. Every other searcher falls to the player-side rules
			// below.
			if (objectData.isMonster || (objectData.nPID == 0 && !objectData.isNPC))
			{
				if (!objectList.Value.isNPC && objectList.Value.nPID == 0)
				{
					continue;
				}
				if (objectList.Value.gameObject == null || !objectList.Value.gameObject.activeSelf || (objectList.Value.GState & 1) > 0)
				{
					continue;
				}
				num2 = Vector3.Distance(a, objectList.Value.gameObject.transform.position);
				if (num2 < sightRange && num2 < num)
				{
					num = num2;
					result = objectList.Value;
				}
			}
			else
			{
				// With buff_state bit 2 set, monsters are skipped as well, so only players remain
				// under the PK checks that follow.
				if (objectList.Value.gameObject == null || !objectList.Value.gameObject.activeSelf || (objectList.Value.GState & 1) > 0 || objectList.Value.isNPC || ((objectData.buff_state & 2) > 0 && objectList.Value.isMonster))
				{
					continue;
				}
				if (objectList.Value.nPID != 0 && !objectList.Value.isMonster)
				{
					// Player candidates with GState bit 4194304 set are never chosen here.
					if ((objectList.Value.GState & 4194304) > 0)
					{
						continue;
					}
					if ((objectData.buff_state & 2) == 0)
					{
						if (objectData.playerData.AutoPkOption == 0)
						{
							continue;
						}
						if (objectData.playerData.CheckPartyMember(objectList.Value.nPID) && (objectData.playerData.Pk_mode_type_flag & 2) == 0)
						{
							continue;
						}
						if ((objectData.GState & 33554432L) > 0 || (objectList.Value.GState & 33554432L) > 0 || objectList.Value.status.level < StarGateManager.instance.gameData.PkLimitLevel || (objectList.Value.animator != null && objectList.Value.animator.isSafeZone))
						{
							continue;
						}
					}
					else if ((objectList.Value.GState & 33554432L) > 0 || objectList.Value.status.level < StarGateManager.instance.gameData.PkLimitLevel)
					{
						continue;
					}
				}
				if (NavMesh.CalculatePath(a, objectList.Value.gameObject.transform.position, -1, navMeshPath))
				{
					num2 = 0f;
					for (int i = 0; i < navMeshPath.corners.Length - 1; i++)
					{
						num2 += Vector3.Distance(navMeshPath.corners[i], navMeshPath.corners[i + 1]);
					}
				}
				else
				{
					num2 = Vector3.Distance(a, objectList.Value.gameObject.transform.position);
				}
				if (num2 < sightRange && num2 < num)
				{
					num = num2;
					result = objectList.Value;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Lists every hostile object for oID with no distance limit. It returns null for an unknown
	/// oID and an empty list when nothing matches. Objects flagged isObject, such as summons, are
	/// never listed.
	/// </summary>
	public List<ObjectData> GetObjects_Enemy(int oID)
	{
		ObjectData objectData = GetObject(oID);
		if (objectData == null)
		{
			return null;
		}
		List<ObjectData> list = new List<ObjectData>();
		foreach (KeyValuePair<int, ObjectData> objectList in _objectList)
		{
			if (objectList.Key == oID || objectList.Value.isObject)
			{
				continue;
			}
			if (objectData.isMonster || (objectData.nPID == 0 && !objectData.isNPC))
			{
				if (!objectList.Value.isNPC && objectList.Value.nPID == 0)
				{
					continue;
				}
				if (objectList.Value.gameObject == null || !objectList.Value.gameObject.activeSelf || (objectList.Value.GState & 1) > 0)
				{
					continue;
				}
				list.Add(objectList.Value);
			}
			else
			{
				// On the player side the candidates are non-player objects and monsters that are
				// not NPCs, not network objects and have the GState low bit clear; their
				// activeSelf state is not checked.
				if (objectList.Value.gameObject == null || (objectList.Value.nPID != 0 && !objectList.Value.isMonster) || objectList.Value.isNPC || objectList.Value.isNetworkObject || (objectList.Value.GState & 1) > 0)
				{
					continue;
				}
				list.Add(objectList.Value);
			}
		}
		return list;
	}

	/// <summary>
	/// Lists allied objects. The searcher itself is not excluded, so it appears in its own result
	/// when it passes the filters. A non-NPC non-player searcher gets non-players plus monsters,
	/// while any other searcher gets only monsters that carry an nPID.
	/// </summary>
	public List<ObjectData> GetObjects_Our(int oID)
	{
		ObjectData objectData = GetObject(oID);
		if (objectData == null)
		{
			return null;
		}
		List<ObjectData> list = new List<ObjectData>();
		foreach (KeyValuePair<int, ObjectData> objectList in _objectList)
		{
			if (objectList.Value.isObject || objectList.Value.isNPC || objectList.Value.gameObject == null || !objectList.Value.gameObject.activeSelf || (objectList.Value.GState & 1) > 0)
			{
				continue;
			}
			if (objectData.nPID == 0 && !objectData.isNPC)
			{
				if (objectList.Value.nPID != 0 && !objectList.Value.isMonster)
				{
					continue;
				}
				list.Add(objectList.Value);
			}
			else if (objectList.Value.nPID != 0 && objectList.Value.isMonster)
			{
				list.Add(objectList.Value);
			}
		}
		return list;
	}

	/// <summary>
	/// Uses the same filters as GetObjects_Enemy except that network objects are kept. Results are
	/// not limited by sightRange.
	/// </summary>
	public List<ObjectData> GetObjects(int oID, float sightRange)
	{
		Vector3 a = Vector3.zero;
		ObjectData objectData = GetObject(oID);
		if (objectData == null)
		{
			return null;
		}
		if (objectData.gameObject != null)
		{
			a = objectData.gameObject.transform.position;
		}
		List<ObjectData> list = new List<ObjectData>();
		foreach (KeyValuePair<int, ObjectData> objectList in _objectList)
		{
			if (objectList.Value.isObject || objectList.Key == oID)
			{
				continue;
			}
			if (objectData.isMonster || (objectData.nPID == 0 && !objectData.isNPC))
			{
				if (!objectList.Value.isNPC && objectList.Value.nPID == 0)
				{
					continue;
				}
				if (objectList.Value.gameObject == null || !objectList.Value.gameObject.activeSelf || (objectList.Value.GState & 1) > 0)
				{
					continue;
				}
				list.Add(objectList.Value);
			}
			else
			{
				if (objectList.Value.gameObject == null || (objectList.Value.nPID != 0 && !objectList.Value.isMonster) || objectList.Value.isNPC || (objectList.Value.GState & 1) > 0)
				{
					continue;
				}
				list.Add(objectList.Value);
			}
		}
		return list;
	}

	/// <summary>
	/// Tests whether target's position falls inside obj's attack shape. The centre is obj's
	/// position, or animator.targetPos when isTargetPos is set, pushed offset units along obj's
	/// forward. A circle passes when the target is within radius of that centre. When angle is
	/// strictly between 0 and 360, the target must also lie within a cone whose half-angle is
	/// angle/2 around forward. A box uses planes instead.
	/// </summary>
	public bool IsIntersectsObject(ObjectData obj, ObjectData target, float width, float height, float radius, float angle, bool isCircle, bool isSelf, float offset = 0f, bool isTargetPos = false)
	{
		if (isCircle)
		{
			if (angle < 360f && angle > 0f)
			{
				// The cone test compares the dot product with the cosine of the half-angle. For
				// example, angle 90 gives cos 45° ≈ 0.707, so targets more than 45° off forward
				// fail.
				float num = Mathf.Cos((float)Math.PI / 180f * (angle * 0.5f));
				if (Vector3.Dot(obj.gameObject.transform.forward, (target.gameObject.transform.position - obj.gameObject.transform.position).normalized) < num)
				{
					return false;
				}
			}
			Vector3 vector = Vector3.zero;
			vector = (isTargetPos ? (obj.animator.targetPos + obj.gameObject.transform.forward * offset) : (obj.gameObject.transform.position + obj.gameObject.transform.forward * offset));
			if (Vector3.Distance(target.gameObject.transform.position, vector) > radius)
			{
				return false;
			}
		}
		else
		{
			var array = new Plane[4];
			var position = Vector3.zero;
			position = (isTargetPos ? (obj.animator.targetPos + obj.gameObject.transform.forward * offset) : (obj.gameObject.transform.position + obj.gameObject.transform.forward * offset));
			// The four plane normals point toward the centre, so TestPlanesAABB passes only when
			// the target lies inside all four. That gives a box height units long along forward
			// and width units across; height 4 and width 2 allow ±2 forward and ±1 sideways. The
			// target is treated as a 0.01 cube at its position.
			array[0] = new Plane(obj.gameObject.transform.forward, position + obj.gameObject.transform.forward * (0f - height) * 0.5f);
			array[1] = new Plane(-obj.gameObject.transform.forward, position + obj.gameObject.transform.forward * height * 0.5f);
			array[2] = new Plane(obj.gameObject.transform.right, position - obj.gameObject.transform.right * width * 0.5f);
			array[3] = new Plane(-obj.gameObject.transform.right, position + obj.gameObject.transform.right * width * 0.5f);
			if (!GeometryUtility.TestPlanesAABB(array, new Bounds(target.gameObject.transform.position, Vector3.one * 0.01f)))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns 0 for a miss or no damage, 1 for a normal hit and 2 for a critical, and writes the
	/// amount to result. While a TutorialManager exists, fixed tutorial rules replace the formula;
	/// several of those branches return the amount itself rather than a code. Outside the tutorial,
	/// target and obj must both be non-null.
	/// </summary>
	public int GetDamage(ObjectData obj, ObjectData target, ref int result, int skillIndex = 0, int skillLevel = 1)
	{
		result = 0;
		if (TutorialManager.instance != null)
		{
			if (target != null && target.charID == 807)
			{
				return 0;
			}
			// This reads instance.playerObject, so the local player must be registered during the
			// tutorial.
			if ((float)instance.playerObject.status.cur_hp / (float)instance.playerObject.status.max_hp >= 0.5f && target != null && target.charID == 804)
			{
				return 0;
			}
			// This skill deals exactly the target's current hp, so it always kills. It returns as
			// a normal hit without running the formula below.
			if (skillIndex == 1066)
			{
				result = target.status.cur_hp;
				return 1;
			}
			else
			{
				if (instance.playerObject == obj)
				{
					result = 2600;
					return result;
				}
				if (obj.charID == 804)
				{
					if ((float)instance.playerObject.status.cur_hp / (float)instance.playerObject.status.max_hp >= 0.5f)
					{
						result = instance.playerObject.status.max_hp / 10;
						return result;
					}
					result = 0;
					return result;
				}
				if (obj.charID == 807)
				{
					result = 500;
					return result;
				}
				result = 0;
				return result;
			}
		}
		// The PvP variants are used only when both attacker and target are players, by playerData
		// or by nPID.
		bool flag = false;
		if (target.playerData != null || target.nPID != 0)
		{
			if (obj.playerData != null || obj.nPID != 0)
			{
				flag = true;
			}
		}
		// Hit chance in percent is multiplier × (accuracy − dodge) / 200, floored at 10. The
		// multiplier is 1 when the target is 8 or more levels above the attacker and 2 otherwise.
		// For example, accuracy 3200, dodge 200 and a gap of 2 give 2 × 3000 / 200 = 30, so a roll
		// over 30 out of 100 misses.
		float num = 1f;
		int num2 = target.status.level - obj.status.level;
		if (num2 >= 8)
		{
			num = 1f;
		}
		else
		{
			num = 2f;
		}
		float num3 = 0f;
		float num4 = 0f;
		num3 = obj.status.accuracy;
		num4 = target.status.dodge;
		float num5 = num * (num3 - num4) / 200f;
		num5 = Mathf.Max(num5, 10f);
		if (UnityEngine.Random.Range(0f, 100f) > num5)
		{
			result = 0;
			return 0;
		}
		XML_Skill_Table xML_Skill_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
		// With no matching skill, such as the default index 0, the attack stays physical and the
		// skill bonus num10 stays 0.
		XML_Skill xML_Skill = xML_Skill_Table.skill.Find((XML_Skill x) => x.index == skillIndex);
		bool flag2 = true;
		XML_ClassDataTable xML_ClassDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_ClassDataTable>() as XML_ClassDataTable;
		XML_ClassData xML_ClassData = null;
		// The crit coefficient comes from the attacker's class. When the attacker has an owner
		// with playerData, the owner's class overrides it.
		if (obj.playerData != null)
		{
			xML_ClassData = xML_ClassDataTable.classdata.Find((XML_ClassData s) => s.pc_class == obj.playerData.charType.byClass);
		}
		if (obj.ownerObjData != null && obj.ownerObjData.playerData != null)
		{
			xML_ClassData = xML_ClassDataTable.classdata.Find((XML_ClassData s) => s.pc_class == obj.ownerObjData.playerData.charType.byClass);
		}
		float num6 = 0f;
		if (xML_ClassData != null)
		{
			num6 = xML_ClassData.damage_critical_coefficient;
		}
		if (xML_Skill != null && xML_Skill.attacktype == "magic")
		{
			flag2 = false;
		}
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		float num10 = 0f;
		float num11 = 0f;
		float num12 = 0f;
		float num13 = 0f;
		float num23 = 0f;
		if (xML_Skill != null)
		{
			XML_Level_Info levelInfo = xML_Skill.getLevelInfo(skillLevel);
			// Only the first effect's first damage entry is read. A se_damage_object entry, when
			// present, overwrites the se_damage value. Skill 311 adds the attacker's
			// guuner_dmg_per on top of either.
			if (levelInfo != null && levelInfo.sk_effect.Count > 0)
			{
				if (levelInfo.sk_effect[0].se_damage.Count > 0)
				{
					num10 = levelInfo.sk_effect[0].se_damage[0].damage;
					if (skillIndex == 311 && obj.playerData != null)
					{
						num10 += obj.playerData.guuner_dmg_per;
					}
				}
				if (levelInfo.sk_effect[0].se_damage_object.Count > 0)
				{
					num10 = levelInfo.sk_effect[0].se_damage_object[0].damage;
					if (skillIndex == 311 && obj.playerData != null)
					{
						num10 += obj.playerData.guuner_dmg_per;
					}
				}
			}
		}
		if (flag2)
		{
			// The base is the attacker's damage minus a third of the target's armour, floored at
			// 1. The level lead is floored at 1. For example, damage 900 against armour 300 gives
			// 800, and attacking 3 levels up still counts a lead of 1.
			float a = obj.status.physical_dmg;
			float physical_ac = target.status.physical_ac;
			float num14 = a - physical_ac / 3f;
			if (num14 <= 0f)
			{
				num14 = 1f;
			}
			int num15 = obj.status.level - target.status.level;
			if (num15 <= 0)
			{
				num15 = 1;
			}
			num7 = num14 * (100f + (float)num15) / 200f * UnityEngine.Random.Range(20f, 30f) * Mathf.Sqrt(a * 2f + (float)obj.status.level * 3f) / 600f * (10000f + num3) / 22000f * (10000f + (float)obj.status.dmg_all_per - (float)target.status.dmg_all_reduced_per) / 14000f;
			// The skill bonus and a random 2000 to 3000 are expressed in ten-thousandths. num10 =
			// 5000 with a roll of 2500 multiplies the base by 1.75.
			num11 = num7 * (10000f + num10 + UnityEngine.Random.Range(2000f, 3000f)) / 10000f;
			// The critical amount adds the class coefficient and the attacker's critical_dmg,
			// minus the target's resist, again in ten-thousandths.
			num12 = num11 * (10000f + num6 + (float)obj.status.critical_dmg - (float)target.status.critical_dmg_resist) / 10000f;
			if (flag)
			{
				// The PvP base applies the pvp increase and decrease and is divided by 350000
				// rather than 10000, so PvP hits come out much smaller than PvE hits from the same
				// stats.
				num8 = num7 * (float)(10000 + obj.status.pvp_dmg_inc - target.status.pvp_dmg_dec) / 350000f;
				num13 = num8 * (10000f + num10 + UnityEngine.Random.Range(2000f, 3000f)) / 10000f;
				num23 = num13 * (10000f + num6 + (float)obj.status.critical_dmg - (float)target.status.critical_dmg_resist) / 10000f;
			}
		}
		else
		{
			// The magic branch follows the same steps with its own divisors, and its skill and
			// crit steps use a 12000 base; the crit divisor is 9000.
			float magic_dmg = obj.status.magic_dmg;
			float magic_ac = target.status.magic_ac;
			float accuracy = target.status.accuracy;
			float num16 = magic_dmg - magic_ac / 3f;
			if (num16 <= 0f)
			{
				num16 = 1f;
			}
			int num17 = obj.status.level - target.status.level;
			if (num17 <= 0)
			{
				num17 = 1;
			}
			num7 = num16 * (100f + (float)num17) / 275f * UnityEngine.Random.Range(20f, 30f) * Mathf.Sqrt(magic_dmg * 2f + (float)obj.status.level * 3f) / 580f * (10000f + num3) / 21000f * (10000f + (float)obj.status.dmg_all_per - (float)target.status.dmg_all_reduced_per) / 13000f;
			num11 = num7 * (12000f + num10 + UnityEngine.Random.Range(2000f, 3000f)) / 12000f;
			num12 = num11 * (12000f + num6 + (float)obj.status.critical_dmg - (float)target.status.critical_dmg_resist) / 9000f;
			if (flag)
			{
				num8 = num7 * (float)(10000 + obj.status.pvp_dmg_inc - target.status.pvp_dmg_dec) / 350000f;
				num13 = num8 * (12000f + num10 + UnityEngine.Random.Range(2000f, 3000f)) / 12000f;
				num23 = num13 * (12000f + num6 + (float)obj.status.critical_dmg - (float)target.status.critical_dmg_resist) / 9000f;
			}
		}
		// Crit chance is num18 × (critical_prob − critical_prob_resist) / 10000, where num18 is
		// 0.85 when the target is 8 or more levels higher. For example, 3000 − 1000 gives 0.2, a
		// 20% chance, or 17% with the level penalty.
		float num18 = 1f;
		if (num2 >= 8)
		{
			num18 = 0.85f;
		}
		float num19 = 0f;
		float num20 = 0f;
		num19 = obj.status.critical_prob;
		num20 = target.status.critical_prob_resist;
		float num21 = num18 * (num19 - num20) / 10000f;
		// Damage never drops below a floor of the attacker's level plus a random 10 to 50. A level
		// 30 attacker always deals at least 40 to 80.
		float num22 = UnityEngine.Random.Range(10f, 50f) + (float)obj.status.level;
		if (UnityEngine.Random.Range(0f, 1f) < num21)
		{
			result = (flag ? ((int)Mathf.Max(num23, num22)) : ((int)Mathf.Max(num12, num22)));
			return 2;
		}
		result = (flag ? ((int)Mathf.Max(num13, num22)) : ((int)Mathf.Max(num11, num22)));
		return 1;
	}

	/// <summary>
	/// A later instance overwrites _instance. The object is registered for the
	/// RecvLoadingDoneObjectData message and survives scene loads.
	/// </summary>
	private void Awake()
	{
		_instance = this;
		CommonUtil.AddSendMSGObject("RecvLoadingDoneObjectData", base.gameObject);
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void OnDestroy()
	{
		CommonUtil.RemoveSendMSGObject("RecvLoadingDoneObjectData", base.gameObject);
		_instance = null;
	}

	/// <summary>
	/// Runs when an object finishes loading, via the message registered in Awake. It skips unknown
	/// objects, objects without an animator and the local player. GState bit 4194304 decides the
	/// branch: when set, the character events are hidden, the CharacterController is disabled, and
	/// the weapon models and guardian are hidden; otherwise all of these are restored.
	/// </summary>
	private void RecvLoadingDoneObjectData(int oID)
	{
		ObjectData objectData = GetObject(oID);
		if (objectData == null || !(objectData.animator != null) || !(objectData != instance.playerObject))
		{
			return;
		}
		if ((objectData.GState & 4194304L) > 0)
		{
			if (objectData.animator.charEvent != null)
			{
				objectData.animator.charEvent.isHide = true;
				CharacterController component = objectData.animator.GetComponent<CharacterController>();
				if (component != null)
				{
					component.enabled = false;
				}
			}
			if (objectData.playerData != null)
			{
				ItemData itemData = objectData.playerData.activeItemList.Find((ItemData s) => s.maintype == INVEN_TAB_TYPE.WEAPON);
				if (itemData != null)
				{
					if (itemData._weaponGameObject1 != null)
					{
						itemData._weaponGameObject1.SetActive(value: false);
					}
					if (itemData._weaponGameObject2 != null)
					{
						itemData._weaponGameObject2.SetActive(value: false);
					}
				}
				if (objectData.playerData.guardianObject != null)
				{
					CharEvents componentInChildren = objectData.playerData.guardianObject.GetComponentInChildren<CharEvents>();
					if (componentInChildren != null)
					{
						componentInChildren.isHide = true;
					}
				}
			}
			return;
		}
		if (objectData.animator.charEvent != null)
		{
			objectData.animator.charEvent.isHide = false;
			CharacterController component2 = objectData.animator.GetComponent<CharacterController>();
			if (component2 != null)
			{
				component2.enabled = true;
			}
		}
		if (objectData.playerData != null)
		{
			ItemData itemData2 = objectData.playerData.activeItemList.Find((ItemData s) => s.maintype == INVEN_TAB_TYPE.WEAPON);
			if (itemData2 != null)
			{
				if (itemData2._weaponGameObject1 != null)
				{
					itemData2._weaponGameObject1.SetActive(value: true);
				}
				if (itemData2._weaponGameObject2 != null)
				{
					itemData2._weaponGameObject2.SetActive(value: true);
				}
			}
			if (objectData.playerData.guardianObject != null)
			{
				CharEvents componentInChildren2 = objectData.playerData.guardianObject.GetComponentInChildren<CharEvents>();
				if (componentInChildren2 != null)
				{
					componentInChildren2.isHide = false;
				}
			}
		}
	}

	/// <summary>
	/// Orders players by ascending distFromPlayer for the sort in Update.
	/// </summary>
	public int comparePlayerDist(PlayerData p1, PlayerData p2)
	{
		if (p2.distFromPlayer > p1.distFromPlayer)
		{
			return -1;
		}
		if (p2.distFromPlayer == p1.distFromPlayer)
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Expires pooled models whose unscaled age exceeds 300 seconds. Expired entries are gathered
	/// into removeRes before being destroyed and removed, so the index loop never runs over a list
	/// that is shrinking. Empty lists stay in the pool.
	/// </summary>
	private void FixedUpdate()
	{
		Dictionary<string, List<GameObjectInfo>>.Enumerator enumerator = gameObjectPool.GetEnumerator();
		while (enumerator.MoveNext())
		{
			for (int i = 0; i < enumerator.Current.Value.Count; i++)
			{
				if (UnityEngine.Time.unscaledTime - enumerator.Current.Value[i].t > 300f)
				{
					removeRes.Add(enumerator.Current.Value[i]);
				}
			}
			for (int j = 0; j < removeRes.Count; j++)
			{
				UnityEngine.Object.Destroy(removeRes[j].obj);
				enumerator.Current.Value.Remove(removeRes[j]);
			}
			removeRes.Clear();
		}
	}

	/// <summary>
	/// First completes delayed removals queued by HideObject. The countdown uses scaled deltaTime,
	/// so a paused timescale also pauses removal. Each expired entry leaves the pending map before
	/// RemoveObject runs. Then other players are sorted by distance, and only the nearest UnitCount
	/// models are shown.
	/// </summary>
	private void Update()
	{
		Dictionary<int, removeInfo>.Enumerator enumerator = _removeObjectList.GetEnumerator();
		List<int> list = new List<int>();
		while (enumerator.MoveNext())
		{
			enumerator.Current.Value._time -= UnityEngine.Time.deltaTime;
			if (enumerator.Current.Value._time < 0f)
			{
				list.Add(enumerator.Current.Key);
			}
		}
		int num = 0;
		while (true)
		{
			if (num < list.Count)
			{
				_removeObjectList.Remove(list[num]);
				RemoveObject(list[num]);
				num++;
				continue;
			}
			break;
		}
		List<PlayerData> list2 = new List<PlayerData>();
		List<PlayerData> list3 = new List<PlayerData>();
		list2.AddRange(instance.pcObjectList.Values);
		// Distances are refreshed only while the local player's object exists; otherwise the list
		// stays empty and no model visibility changes this frame.
		if (instance.playerObject != null && instance.playerObject.gameObject != null)
		{
			for (int i = 0; i < list2.Count; i++)
			{
				if (!list2[i].isMyPlayer && list2[i].objectData != null && list2[i].objectData.gameObject != null)
				{
					list2[i].distFromPlayer = Vector3.Distance(instance.playerObject.gameObject.transform.position, list2[i].objectData.gameObject.transform.position);
					list3.Add(list2[i]);
				}
			}
		}
		list3.Sort(comparePlayerDist);
		int num2 = 0;
		if (UIGame.instance != null)
		{
			UIGame.instance.nearPlayerList.Clear();
		}
		for (int i = 0; i < list3.Count; i++)
		{
			// Players with GState bit 4194304 or the low bit set, or without a model, are skipped.
			// They do not count toward UnitCount and keep their current visibility.
			if ((list3[i].objectData.GState & 4194304) > 0 || (list3[i].objectData.GState & 1) > 0 || list3[i].objectData.animator == null || list3[i].objectData.animator.animator == null)
			{
				continue;
			}
			if (UIGame.instance != null)
			{
				UIGame.instance.nearPlayerList.Add(list3[i]);
			}
			// A UnitCount of 0 means no limit. With a UnitCount of 3, the three nearest qualifying
			// players are shown and the fourth onward are hidden.
			if (OptionManager.instance.UnitCount > num2 || OptionManager.instance.UnitCount == 0)
			{
				list3[i].objectData.animator.animator.gameObject.SetActive(value: true);
			}
			else
			{
				list3[i].objectData.animator.animator.gameObject.SetActive(value: false);
			}
			num2++;
		}
	}

	public ObjectData GetData(ulong pID)
	{
		// The ulong is narrowed to int before the lookup.
		return GetObject((int)pID);
	}

	public float Distance(float val1, float val2)
	{
		return 0f;
	}

	public void reqGameObject(ulong uid, string path, Vector3 pos)
	{
	}

	public void GetTargets(ref List<ulong> targets, bool otherPlayer, float maxRange = 3.40282347E+38f)
	{
	}

	public void OnChangeItemPos(int oID)
	{
	}

	private void RecvLoadingDoneHighPlayer(PlayerData data)
	{
	}

	/// <summary>
	/// Adds val to the status field selected by the attribute byte. Bytes that match no listed case
	/// are ignored, which lets empty random attribute slots pass through harmlessly when their byte
	/// hits no case.
	/// </summary>
	private void ApplyItemSatus(byte t, int val, ref XML_ClassData status)
	{
		switch ((ATTRIBUTE_TYPE)t)
		{
		case ATTRIBUTE_TYPE.A_MOVE_SPEED_BASE_RUN:
			status.move_speed_base_run += val;
			break;
		case ATTRIBUTE_TYPE.A_MOVE_SPEED_BASE_WALK:
			status.move_speed_base_run += val;
			break;
		case ATTRIBUTE_TYPE.A_MOVE_SPEED:
			status.move_speed += val;
			break;
		case ATTRIBUTE_TYPE.A_ATTACK_SPEED:
			status.attack_speed += val;
			break;
		case ATTRIBUTE_TYPE.A_PHYSICAL_DMG:
			status.physical_dmg += val;
			break;
		case ATTRIBUTE_TYPE.A_PHYSICAL_DMG_PER:
			status.physical_dmg_per += val;
			break;
		case ATTRIBUTE_TYPE.A_MAGIC_DMG:
			status.magic_dmg += val;
			break;
		case ATTRIBUTE_TYPE.A_MAGIC_DMG_PER:
			status.magic_dmg_per += val;
			break;
		case ATTRIBUTE_TYPE.A_PHYSICAL_AC:
			status.physical_ac += val;
			break;
		case ATTRIBUTE_TYPE.A_PHYSICAL_AC_PER:
			status.physical_ac_per += val;
			break;
		case ATTRIBUTE_TYPE.A_MAGIC_AC:
			status.magic_ac += val;
			break;
		case ATTRIBUTE_TYPE.A_MAGIC_AC_PER:
			status.magic_ac_per += val;
			break;
		case ATTRIBUTE_TYPE.A_DMG_ALL_PER:
			status.dmg_all_per += val;
			break;
		case ATTRIBUTE_TYPE.A_DMG_ALL_REDUCED_PER:
			status.dmg_all_reduced_per += val;
			break;
		case ATTRIBUTE_TYPE.A_DMG_DISREGARD:
			status.dmg_disregard += val;
			break;
		case ATTRIBUTE_TYPE.A_DMG_FIXED_DECREASE:
			status.dmg_fixed_decrease += val;
			break;
		case ATTRIBUTE_TYPE.A_MAX_HP:
			status.max_hp += val;
			break;
		case ATTRIBUTE_TYPE.A_MAX_HP_PER:
			status.max_hp_per += val;
			break;
		case ATTRIBUTE_TYPE.A_MAX_MP:
			status.max_mp += val;
			break;
		case ATTRIBUTE_TYPE.A_MAX_MP_PER:
			status.max_mp_per += val;
			break;
		case ATTRIBUTE_TYPE.A_MP_REDUCED_PER:
			status.mp_reduced_per += val;
			break;
		case ATTRIBUTE_TYPE.A_HP_ABSORB:
			status.hp_absorb += val;
			break;
		case ATTRIBUTE_TYPE.A_CRITICAL_PROB:
			status.critical_prob += val;
			break;
		case ATTRIBUTE_TYPE.A_CRITICAL_PROB_PER:
			status.critical_prob_per += val;
			break;
		case ATTRIBUTE_TYPE.A_CRITICAL_PROB_RESIST:
			status.critical_prob_resist += val;
			break;
		case ATTRIBUTE_TYPE.A_CRITICAL_PROB_RESIST_PER:
			status.critical_prob_resist_per += val;
			break;
		case ATTRIBUTE_TYPE.A_CRITICAL_DMG:
			status.critical_dmg += val;
			break;
		case ATTRIBUTE_TYPE.A_CRITICAL_DMG_RESIST:
			status.critical_dmg_resist += val;
			break;
		case ATTRIBUTE_TYPE.A_PENETRATE:
			status.penetrate += val;
			break;
		case ATTRIBUTE_TYPE.A_RESILIENCE:
			status.resilience += val;
			break;
		case ATTRIBUTE_TYPE.A_ACCURACY:
			status.accuracy += val;
			break;
		case ATTRIBUTE_TYPE.A_ACCURACY_PER:
			status.accuracy_per += val;
			break;
		case ATTRIBUTE_TYPE.A_DODGE:
			status.dodge += val;
			break;
		case ATTRIBUTE_TYPE.A_DODGE_PER:
			status.dodge_per += val;
			break;
		case ATTRIBUTE_TYPE.A_RECOVERY_HP:
			status.recovery_hp += val;
			break;
		case ATTRIBUTE_TYPE.A_RECOVERY_MP:
			status.recovery_mp += val;
			break;
		case ATTRIBUTE_TYPE.A_STUN_RESIST:
			status.stun_resist += val;
			break;
		case ATTRIBUTE_TYPE.A_SLOW_RESIST:
			status.slow_resist += val;
			break;
		case ATTRIBUTE_TYPE.A_GOLD_INC:
			status.gold_inc += val;
			break;
		case ATTRIBUTE_TYPE.A_EXP_INC:
			status.exp_inc += val;
			break;
		case ATTRIBUTE_TYPE.A_SKILL_COOLTIME_DEC:
			status.skill_cooltime_dec += val;
			break;
		}
	}

	/// <summary>
	/// Builds a player's combined stats. It starts from the class table entry for the class and
	/// level, then adds, for each equipped item, the table's main attributes with their enchant and
	/// level-up bonuses and the item's five random attributes. Finally it adds three attribute
	/// pairs from each passive skill entry.
	/// </summary>
	public XML_ClassData getStatusPlayer(PlayerData data)
	{
		XML_ClassDataTable xML_ClassDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_ClassDataTable>() as XML_ClassDataTable;
		XML_ClassData status = xML_ClassDataTable.getStatus(data.charType.byClass, data.objectData.status.level);
		for (int i = 0; i < data.activeItemList.Count; i++)
		{
			XML_Item_Table xML_Item_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
			XML_Item value;
			if (xML_Item_Table.mapItem.TryGetValue(data.activeItemList[i].index, out value))
			{
				int num = 0;
				int num2 = 0;
				XML_GameData_Table xML_GameData_Table = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
				// Takes the first row whose enchant level matches; no match leaves the bonus at 0,
				// so only the base value applies.
				for (int j = 0; j < xML_GameData_Table.tabledata[0].item_enchant_info[0].item_enchant_info.Count; j++)
				{
					if (xML_GameData_Table.tabledata[0].item_enchant_info[0].item_enchant_info[j].enchant_level == data.activeItemList[i].itemEnchat_Level)
					{
						num = xML_GameData_Table.tabledata[0].item_enchant_info[0].item_enchant_info[j].main_attr_up_per;
						break;
					}
				}
				for (int k = 0; k < xML_GameData_Table.tabledata[0].item_levelup_info[0].item_levelup_info.Count; k++)
				{
					if (xML_GameData_Table.tabledata[0].item_levelup_info[0].item_levelup_info[k].level == data.activeItemList[i].itemLevel)
					{
						num2 = xML_GameData_Table.tabledata[0].item_levelup_info[0].item_levelup_info[k].main_attr_up_per;
						break;
					}
				}
				if (!string.IsNullOrEmpty(value.main_01))
				{
					ATTRIBUTE_TYPE aTTRIBUTE_TYPE = (ATTRIBUTE_TYPE)Enum.Parse(typeof(ATTRIBUTE_TYPE), value.main_01.ToUpper());
					ApplyItemSatus((byte)aTTRIBUTE_TYPE, value.value_01, ref status);
					if (num > 0)
					{
						// Bonuses are in ten-thousandths and truncated to int. A value of 200 with
						// main_attr_up_per 1500 adds 30 more.
						int num3 = (int)((float)value.value_01 * (float)num / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE, num3, ref status);
					}
					if (num2 > 0)
					{
						int num4 = (int)((float)value.value_01 * (float)num2 / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE, num4, ref status);
					}
				}
				if (!string.IsNullOrEmpty(value.main_02))
				{
					ATTRIBUTE_TYPE aTTRIBUTE_TYPE2 = (ATTRIBUTE_TYPE)Enum.Parse(typeof(ATTRIBUTE_TYPE), value.main_02.ToUpper());
					ApplyItemSatus((byte)aTTRIBUTE_TYPE2, value.value_02, ref status);
					if (num > 0)
					{
						int num5 = (int)((float)value.value_02 * (float)num / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE2, num5, ref status);
					}
					if (num2 > 0)
					{
						int num6 = (int)((float)value.value_02 * (float)num2 / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE2, num6, ref status);
					}
				}
				if (!string.IsNullOrEmpty(value.main_03))
				{
					ATTRIBUTE_TYPE aTTRIBUTE_TYPE3 = (ATTRIBUTE_TYPE)Enum.Parse(typeof(ATTRIBUTE_TYPE), value.main_03.ToUpper());
					ApplyItemSatus((byte)aTTRIBUTE_TYPE3, value.value_03, ref status);
					if (num > 0)
					{
						int num7 = (int)((float)value.value_03 * (float)num / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE3, num7, ref status);
					}
					if (num2 > 0)
					{
						int num8 = (int)((float)value.value_03 * (float)num2 / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE3, num8, ref status);
					}
				}
			}
			// The five random attributes apply whether or not the item index was found in the item
			// table.
			ApplyItemSatus(data.activeItemList[i].itemAttr_0, data.activeItemList[i].itemAttrValue_0, ref status);
			ApplyItemSatus(data.activeItemList[i].itemAttr_1, data.activeItemList[i].itemAttrValue_1, ref status);
			ApplyItemSatus(data.activeItemList[i].itemAttr_2, data.activeItemList[i].itemAttrValue_2, ref status);
			ApplyItemSatus(data.activeItemList[i].itemAttr_3, data.activeItemList[i].itemAttrValue_3, ref status);
			ApplyItemSatus(data.activeItemList[i].itemAttr_4, data.activeItemList[i].itemAttrValue_4, ref status);
		}
		XML_Skill_Table xML_Skill_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
		using (Dictionary<int, int>.Enumerator enumerator = data.PassiveSkillList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				XML_Skill xML_Skill = xML_Skill_Table.skill.Find((XML_Skill x) => x.index == enumerator.Current.Key);
				if (xML_Skill == null)
				{
					continue;
				}
				XML_Level_Info levelInfo = xML_Skill.getLevelInfo(enumerator.Current.Value);
				if (levelInfo == null || levelInfo.sk_passive_effect.Count <= 0)
				{
					continue;
				}
				for (int l = 0; l < levelInfo.sk_passive_effect[0].se_passive.Count; l++)
				{
					// All three attribute names of each passive entry must parse as
					// ATTRIBUTE_TYPE, because Enum.Parse throws on a name it does not know.
					ATTRIBUTE_TYPE aTTRIBUTE_TYPE4 = (ATTRIBUTE_TYPE)Enum.Parse(typeof(ATTRIBUTE_TYPE), levelInfo.sk_passive_effect[0].se_passive[l].attr_type_1.ToUpper());
					ApplyItemSatus((byte)aTTRIBUTE_TYPE4, levelInfo.sk_passive_effect[0].se_passive[l].value_1, ref status);
					ATTRIBUTE_TYPE aTTRIBUTE_TYPE5 = (ATTRIBUTE_TYPE)Enum.Parse(typeof(ATTRIBUTE_TYPE), levelInfo.sk_passive_effect[0].se_passive[l].attr_type_2.ToUpper());
					ApplyItemSatus((byte)aTTRIBUTE_TYPE5, levelInfo.sk_passive_effect[0].se_passive[l].value_2, ref status);
					ATTRIBUTE_TYPE aTTRIBUTE_TYPE6 = (ATTRIBUTE_TYPE)Enum.Parse(typeof(ATTRIBUTE_TYPE), levelInfo.sk_passive_effect[0].se_passive[l].attr_type_3.ToUpper());
					ApplyItemSatus((byte)aTTRIBUTE_TYPE6, levelInfo.sk_passive_effect[0].se_passive[l].value_3, ref status);
				}
			}
			return status;
		}
	}

	/// <summary>
	/// Writes getStatusPlayer's result into the player's status and refills hp and mp. Maximums
	/// combine the flat value and a ten-thousandths percentage: max_hp 5000 with max_hp_per 2000
	/// gives 5000 + 1000 = 6000. runSpeed is move_speed_base_run × 0.1 × move_speed / 10000, so a
	/// base of 50 at move_speed 10000 gives 5.
	/// </summary>
	public void ApplyStatusPlayer(ref PlayerData data)
	{
		XML_ClassData statusPlayer = getStatusPlayer(data);
		ObjectData objectData = data.objectData;
		objectData.status.max_hp = statusPlayer.max_hp + (int)((float)statusPlayer.max_hp * ((float)statusPlayer.max_hp_per * 0.0001f));
		objectData.status.cur_hp = objectData.status.max_hp;
		objectData.status.max_mp = statusPlayer.max_mp + (int)((float)statusPlayer.max_mp * ((float)statusPlayer.max_mp_per * 0.0001f));
		objectData.status.cur_mp = data.objectData.status.max_mp;
		objectData.status.exp = data.objectData.status.exp;
		objectData.status.skill_point = data.objectData.status.skill_point;
		objectData.status.physical_dmg = statusPlayer.physical_dmg;
		objectData.status.physical_dmg_per = statusPlayer.physical_dmg_per;
		objectData.status.magic_dmg = statusPlayer.magic_dmg;
		objectData.status.magic_dmg_per = statusPlayer.magic_dmg_per;
		objectData.status.physical_ac = statusPlayer.physical_ac;
		objectData.status.physical_ac_per = statusPlayer.physical_ac_per;
		objectData.status.magic_ac = statusPlayer.magic_ac;
		objectData.status.magic_ac_per = statusPlayer.magic_ac_per;
		objectData.status.critical_prob = statusPlayer.critical_prob;
		objectData.status.critical_prob_per = statusPlayer.critical_prob_per;
		objectData.status.critical_prob_resist = statusPlayer.critical_prob_resist;
		objectData.status.critical_prob_resist_per = statusPlayer.critical_prob_resist_per;
		objectData.status.critical_dmg = statusPlayer.critical_dmg;
		objectData.status.critical_dmg_resist = statusPlayer.critical_dmg_resist;
		objectData.status.dmg_all_per = statusPlayer.dmg_all_per;
		objectData.status.dmg_all_reduced_per = statusPlayer.dmg_all_reduced_per;
		objectData.status.dmg_disregard = statusPlayer.dmg_disregard;
		objectData.status.dmg_fixed_decrease = statusPlayer.dmg_fixed_decrease;
		objectData.status.accuracy = statusPlayer.accuracy;
		objectData.status.accuracy_per = statusPlayer.accuracy_per;
		objectData.status.dodge = statusPlayer.dodge;
		objectData.status.dodge_per = statusPlayer.dodge_per;
		objectData.status.gold_inc = statusPlayer.gold_inc;
		objectData.status.exp_inc = statusPlayer.exp_inc;
		objectData.status.penetrate = statusPlayer.penetrate;
		objectData.status.resilience = statusPlayer.resilience;
		objectData.status.attack_speed = statusPlayer.attack_speed;
		objectData.status.move_speed = statusPlayer.move_speed;
		objectData.runSpeed = statusPlayer.move_speed_base_run * 0.1f * (float)objectData.status.move_speed * 0.0001f;
	}

	/// <summary>
	/// Copies the NPC table row for charID into the monster's status and fills its hp. charID must
	/// exist in the table, because the row is used without a null check.
	/// </summary>
	public void ApplyStatusMonster(ref ObjectData data)
	{
		ObjectData objdata = data;
		XML_Npc_Table xML_Npc_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>() as XML_Npc_Table;
		XML_Npc xML_Npc = xML_Npc_Table.npc.Find((XML_Npc s) => s.index == objdata.charID);
		objdata.status.max_hp = xML_Npc.max_hp;
		objdata.status.cur_hp = objdata.status.max_hp;
		objdata.status.physical_dmg = xML_Npc.physical_dmg;
		objdata.status.magic_dmg = xML_Npc.magic_dmg;
		objdata.status.physical_ac = xML_Npc.physical_ac;
		objdata.status.magic_ac = xML_Npc.magic_ac;
		objdata.status.critical_prob = xML_Npc.critical_prob;
		objdata.status.critical_dmg = xML_Npc.critical_dmg;
		objdata.status.accuracy = xML_Npc.accuracy;
		objdata.status.dodge = xML_Npc.dodge;
	}

	/// <summary>
	/// Builds a detached copy of a player. Only name, character type, level and active skills are
	/// copied. Items keep just their index, enchant level and level, with inventory set to NONE.
	/// Stats are recomputed the same way as getStatusPlayer but without passive skills. When obj is
	/// given it is reused and its status replaced, and the result is not registered in either map.
	/// </summary>
	public PlayerData ClonPlayer(PlayerData data, ObjectData obj = null)
	{
		PlayerData playerData = new PlayerData();
		playerData.szName = data.szName;
		playerData.charType.byRealm = data.charType.byRealm;
		playerData.charType.byRace = data.charType.byRace;
		playerData.charType.byGander = data.charType.byGander;
		playerData.charType.byClass = data.charType.byClass;
		playerData.charType.byShape = data.charType.byShape;
		ObjectData objectData = null;
		objectData = ((obj != null) ? obj : new ObjectData());
		objectData.playerData = playerData;
		playerData.objectData = objectData;
		objectData.status = new CharacterStatus();
		objectData.status.level = data.objectData.status.level;
		XML_ClassDataTable xML_ClassDataTable = MonoSingleton<TableManager>.instance.GetTable<XML_ClassDataTable>() as XML_ClassDataTable;
		XML_ClassData status = xML_ClassDataTable.getStatus(data.charType.byClass, data.objectData.status.level);
		for (int i = 0; i < data.activeItemList.Count; i++)
		{
			ItemData itemData = new ItemData();
			itemData.index = data.activeItemList[i].index;
			itemData.itemEnchat_Level = data.activeItemList[i].itemEnchat_Level;
			itemData.itemLevel = data.activeItemList[i].itemLevel;
			itemData.inventory = (byte)INVEN_TAB_TYPE.NONE;
			playerData.activeItemList.Add(itemData);
			XML_Item_Table xML_Item_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
			XML_Item value;
			if (xML_Item_Table.mapItem.TryGetValue(itemData.index, out value))
			{
				int num = 0;
				int num2 = 0;
				XML_GameData_Table xML_GameData_Table = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
				for (int j = 0; j < xML_GameData_Table.tabledata[0].item_enchant_info[0].item_enchant_info.Count; j++)
				{
					if (xML_GameData_Table.tabledata[0].item_enchant_info[0].item_enchant_info[j].enchant_level == itemData.itemEnchat_Level)
					{
						num = xML_GameData_Table.tabledata[0].item_enchant_info[0].item_enchant_info[j].main_attr_up_per;
						break;
					}
				}
				for (int k = 0; k < xML_GameData_Table.tabledata[0].item_levelup_info[0].item_levelup_info.Count; k++)
				{
					if (xML_GameData_Table.tabledata[0].item_levelup_info[0].item_levelup_info[k].level == itemData.itemLevel)
					{
						num2 = xML_GameData_Table.tabledata[0].item_levelup_info[0].item_levelup_info[k].main_attr_up_per;
						break;
					}
				}
				if (!string.IsNullOrEmpty(value.main_01))
				{
					ATTRIBUTE_TYPE aTTRIBUTE_TYPE = (ATTRIBUTE_TYPE)Enum.Parse(typeof(ATTRIBUTE_TYPE), value.main_01.ToUpper());
					ApplyItemSatus((byte)aTTRIBUTE_TYPE, value.value_01, ref status);
					if (num > 0)
					{
						int num3 = (int)((float)value.value_01 * (float)num / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE, num3, ref status);
					}
					if (num2 > 0)
					{
						int num4 = (int)((float)value.value_01 * (float)num2 / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE, num4, ref status);
					}
				}
				if (!string.IsNullOrEmpty(value.main_02))
				{
					ATTRIBUTE_TYPE aTTRIBUTE_TYPE2 = (ATTRIBUTE_TYPE)Enum.Parse(typeof(ATTRIBUTE_TYPE), value.main_02.ToUpper());
					ApplyItemSatus((byte)aTTRIBUTE_TYPE2, value.value_02, ref status);
					if (num > 0)
					{
						int num5 = (int)((float)value.value_02 * (float)num / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE2, num5, ref status);
					}
					if (num2 > 0)
					{
						int num6 = (int)((float)value.value_02 * (float)num2 / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE2, num6, ref status);
					}
				}
				if (!string.IsNullOrEmpty(value.main_03))
				{
					ATTRIBUTE_TYPE aTTRIBUTE_TYPE3 = (ATTRIBUTE_TYPE)Enum.Parse(typeof(ATTRIBUTE_TYPE), value.main_03.ToUpper());
					ApplyItemSatus((byte)aTTRIBUTE_TYPE3, value.value_03, ref status);
					if (num > 0)
					{
						int num7 = (int)((float)value.value_03 * (float)num / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE3, num7, ref status);
					}
					if (num2 > 0)
					{
						int num8 = (int)((float)value.value_03 * (float)num2 / 10000f);
						ApplyItemSatus((byte)aTTRIBUTE_TYPE3, num8, ref status);
					}
				}
			}
			ApplyItemSatus(data.activeItemList[i].itemAttr_0, data.activeItemList[i].itemAttrValue_0, ref status);
			ApplyItemSatus(data.activeItemList[i].itemAttr_1, data.activeItemList[i].itemAttrValue_1, ref status);
			ApplyItemSatus(data.activeItemList[i].itemAttr_2, data.activeItemList[i].itemAttrValue_2, ref status);
			ApplyItemSatus(data.activeItemList[i].itemAttr_3, data.activeItemList[i].itemAttrValue_3, ref status);
			ApplyItemSatus(data.activeItemList[i].itemAttr_4, data.activeItemList[i].itemAttrValue_4, ref status);
		}
		objectData.status.max_hp = status.max_hp + (int)((float)status.max_hp * ((float)status.max_hp_per * 0.0001f));
		objectData.status.cur_hp = objectData.status.max_hp;
		objectData.status.max_mp = status.max_mp + (int)((float)status.max_mp * ((float)status.max_mp_per * 0.0001f));
		objectData.status.cur_mp = data.objectData.status.max_mp;
		objectData.status.exp = data.objectData.status.exp;
		objectData.status.skill_point = data.objectData.status.skill_point;
		objectData.status.physical_dmg = status.physical_dmg;
		objectData.status.physical_dmg_per = status.physical_dmg_per;
		objectData.status.magic_dmg = status.magic_dmg;
		objectData.status.magic_dmg_per = status.magic_dmg_per;
		objectData.status.physical_ac = status.physical_ac;
		objectData.status.physical_ac_per = status.physical_ac_per;
		objectData.status.magic_ac = status.magic_ac;
		objectData.status.magic_ac_per = status.magic_ac_per;
		objectData.status.critical_prob = status.critical_prob;
		objectData.status.critical_prob_per = status.critical_prob_per;
		objectData.status.critical_prob_resist = status.critical_prob_resist;
		objectData.status.critical_prob_resist_per = status.critical_prob_resist_per;
		objectData.status.critical_dmg = status.critical_dmg;
		objectData.status.critical_dmg_resist = status.critical_dmg_resist;
		objectData.status.dmg_all_per = status.dmg_all_per;
		objectData.status.dmg_all_reduced_per = status.dmg_all_reduced_per;
		objectData.status.dmg_disregard = status.dmg_disregard;
		objectData.status.dmg_fixed_decrease = status.dmg_fixed_decrease;
		objectData.status.accuracy = status.accuracy;
		objectData.status.accuracy_per = status.accuracy_per;
		objectData.status.dodge = status.dodge;
		objectData.status.dodge_per = status.dodge_per;
		objectData.status.gold_inc = status.gold_inc;
		objectData.status.exp_inc = status.exp_inc;
		objectData.status.penetrate = status.penetrate;
		objectData.status.resilience = status.resilience;
		objectData.status.attack_speed = status.attack_speed;
		objectData.status.move_speed = status.move_speed;
		objectData.runSpeed = status.move_speed_base_run * 0.1f * (float)objectData.status.move_speed * 0.0001f;
		using (Dictionary<int, PlayerData.ActiveSkillInfo>.Enumerator enumerator = data.ActiveSkillList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				playerData.AddToMySkillList(enumerator.Current.Key, enumerator.Current.Value.level);
			}
			return playerData;
		}
	}

	public void CreateBuff(XML_Skill_Effect skEffect, ObjectData attacker)
	{
		attacker.AddBuff(skEffect.buff_index, skEffect.buff_time, 1);
	}

	public void CreateSummonNPC(XML_Skill_Effect skEffect, ObjectData attacker)
	{
		// The post-decrement gives this summon the current counter value and moves the counter
		// down for the next one.
		StartCoroutine(RunSummonNPC(skEffect, attacker, summonCount--));
	}

	/// <summary>
	/// After a 0.2 second delay, registers a summoned object and loads its model. It attaches
	/// SummonAI and removes the object again after summon_npc_lifetime seconds. Because it sets
	/// isObject, the target and area searches here skip it.
	/// </summary>
	private IEnumerator RunSummonNPC(XML_Skill_Effect skEffect, ObjectData attacker, int oID)
	{
		yield return new WaitForSeconds(0.2f);
		ObjectData objdata = new ObjectData();
		objdata.status = new CharacterStatus();
		objdata.nOID = oID;
		objdata.charID = skEffect.summon_npc_index;
		objdata.ownerID = attacker.nOID;
		objdata.szName = "Summon";
		if (skEffect.skill_target_info[0].skill_effect_target_type == E_SKILL_EFFECT_TARGET_TYPE.sett_target)
		{
			if (attacker.animator._targetData == null)
			{
				// Positions are stored as fixed-point ints, with x and z times 10 and y times 100.
				// An x of 12.34 becomes 123.
				objdata.orgPos.setPos((int)(attacker.gameObject.transform.position.x * 10f), (int)(attacker.gameObject.transform.position.y * 100f), (int)(attacker.gameObject.transform.position.z * 10f));
			}
			else
			{
				objdata.orgPos.setPos((int)(attacker.animator._targetData.gameObject.transform.position.x * 10f), (int)(attacker.animator._targetData.gameObject.transform.position.y * 100f), (int)(attacker.animator._targetData.gameObject.transform.position.z * 10f));
			}
		}
		else if (skEffect.skill_target_info[0].skill_effect_target_type != E_SKILL_EFFECT_TARGET_TYPE.sett_self_circle)
		{
			objdata.orgPos.setPos((int)(attacker.gameObject.transform.position.x * 10f), (int)(attacker.gameObject.transform.position.y * 100f), (int)(attacker.gameObject.transform.position.z * 10f));
		}
		objdata.orgPos.setAngle(0);
		// The object is registered before its model finishes loading, so lookups can find it while
		// gameObject is still loading.
		instance.AddObject(oID, objdata);
		string prefabPath = string.Empty;
		XML_Npc_Table npcTable = MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>() as XML_Npc_Table;
		for (int j = 0; j < npcTable.npc.Count; j++)
		{
			if (npcTable.npc[j].index == skEffect.summon_npc_index)
			{
				prefabPath = npcTable.npc[j].path;
				objdata.status.level = 1;
				objdata.status.attack_speed = 10000;
				objdata.orgPos.scale = Vector3.one;
				objdata.isObject = true;
				break;
			}
		}
		if (!string.IsNullOrEmpty(prefabPath))
		{
			objdata.MakeGameObject(prefabPath, null);
			while (!objdata.isLoadingComplete)
			{
				yield return null;
			}
		}
		if (objdata.gameObject.transform.childCount > 0)
		{
			CharEvents charEvents = objdata.gameObject.transform.GetChild(0).gameObject.GetComponent<CharEvents>();
			if (charEvents == null)
			{
				charEvents = objdata.gameObject.transform.GetChild(0).gameObject.AddComponent<CharEvents>();
			}
			charEvents.nOID = oID;
		}
		SummonAI summon = objdata.gameObject.AddComponent<SummonAI>();
		summon.obj = objdata;
		yield return new WaitForSeconds(skEffect.summon_npc_lifetime);
		instance.RemoveObject(oID);
	}

	/// <summary>
	/// Spawns a local monster near pos, or returns null without registering anything when no
	/// complete NavMesh path joins pos to the spawn point. Heights come from a downward ray cast
	/// from y = 1000 against the BackGround layer, followed by a NavMesh snap within 1 unit.
	/// </summary>
	public ObjectData CreateDummyMonster(int oid, int charID, Vector3 pos)
	{
		ObjectData objectData = new ObjectData();
		objectData.status = new CharacterStatus();
		objectData.nOID = oid;
		objectData.charID = charID;
		Vector2 vector = Vector2.zero;
		var ray = new Ray();
		ray.direction = Vector3.down;
		var origin = new Vector3(pos.x, 0f, pos.z);
		ray.origin = new Vector3(origin.x, 1000f, origin.z);
		if (Physics.Raycast(ray, out RaycastHit hitInfo, 2000f, LayerMask.GetMask("BackGround")))
		{
			origin.y = hitInfo.point.y;
		}
		if (NavMesh.SamplePosition(origin, out var hit, 1f, -1))
		{
			origin = hit.position;
		}
		vector = UnityEngine.Random.insideUnitCircle;
		// The random offset is added in the same tenths scale, so 50 × insideUnitCircle moves the
		// spawn up to 5 world units from pos. y starts at 0 and is filled in by the raycast below.
		objectData.orgPos.setPos((int)(pos.x * 10f + 50f * vector.x), 0, (int)(pos.z * 10f + 50f * vector.y));
		Vector3 pos2 = objectData.orgPos.pos;
		ray.origin = new Vector3(pos2.x, 1000f, pos2.z);
		if (Physics.Raycast(ray, out hitInfo, 2000f, LayerMask.GetMask("BackGround")))
		{
			pos2.y = hitInfo.point.y;
		}
		if (NavMesh.SamplePosition(pos2, out hit, 1f, -1))
		{
			objectData.orgPos.setPos((int)(hit.position.x * 10f), (int)(hit.position.y * 100f), (int)(hit.position.z * 10f));
		}
		var path = new NavMeshPath();
		if (NavMesh.CalculatePath(origin, objectData.orgPos.pos, -1, path) && path.status == NavMeshPathStatus.PathComplete)
		{
			objectData.orgPos.setAngle(0);
			objectData.szName = "던전몬스터";
			instance.AddObject(objectData.nOID, objectData);
			string text = string.Empty;
			XML_Npc_Table xML_Npc_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Npc_Table>() as XML_Npc_Table;
			XML_Npc xML_Npc = xML_Npc_Table.npc.Find((XML_Npc s) => s.index == charID);
			if (xML_Npc != null)
			{
				text = xML_Npc.path;
				// Table speeds are scaled by 0.1, and scale is a percentage, so 150 becomes 1.5 on
				// each axis.
				objectData.walkSpeed = xML_Npc.move_speed_base_walk * 0.1f;
				objectData.runSpeed = xML_Npc.move_speed_base_run * 0.1f;
				objectData.objHeight = xML_Npc.dmguiheight;
				objectData.szName = xML_Npc.name_index;
				objectData.status.level = xML_Npc.level;
				objectData.status.physical_dmg = 1000;
				objectData.status.attack_speed = 10000;
				objectData.status.move_speed = 10000;
				float num = xML_Npc.scale * 0.01f;
				objectData.orgPos.scale = new Vector3(num, num, num);
			}
			objectData.isMonster = true;
			if (!string.IsNullOrEmpty(text))
			{
				objectData.MakeGameObject(text, null);
			}
			// hp is fixed at 1000 whatever the NPC table says.
			objectData.status.max_hp = 1000;
			objectData.status.cur_hp = 1000;
			return objectData;
		}
		return null;
	}

	/// <summary>
	/// Sends at most one guide acceptance. If isCheckQuest is set, the current quest is checked
	/// first through CheckSystemGuideQuest. Guides 1 and 2 are then tried in order, each qualifying
	/// when the player's level reaches its need_index. Once an accept call returns true, later
	/// guides are not sent. Returns whether any accept succeeded.
	/// </summary>
	public bool CheckSystemGuide(bool isCheckQuest = false)
	{
		bool flag = false;
		if (isCheckQuest && MonoSingleton<QuestManager>.instance != null && MonoSingleton<QuestManager>.instance.currentQuest != null)
		{
			flag = CheckSystemGuideQuest(MonoSingleton<QuestManager>.instance.currentQuest.questInfo.index);
		}
		int level = playerData.objectData.status.level;
		XML_GameData_Table xML_GameData_Table = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
		XML_GameData_System_Guide_Data xML_GameData_System_Guide_Data = null;
		xML_GameData_System_Guide_Data = xML_GameData_Table.tabledata[0].system_guide[0].system_guide.Find((XML_GameData_System_Guide_Data s) => s.index == 1);
		if (xML_GameData_System_Guide_Data != null)
		{
			if (level >= xML_GameData_System_Guide_Data.need_index && !flag)
			{
				flag = Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT(1);
			}
			xML_GameData_System_Guide_Data = null;
		}
		xML_GameData_System_Guide_Data = xML_GameData_Table.tabledata[0].system_guide[0].system_guide.Find((XML_GameData_System_Guide_Data s) => s.index == 2);
		if (xML_GameData_System_Guide_Data != null)
		{
			if (level >= xML_GameData_System_Guide_Data.need_index && !flag)
			{
				flag = Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT(2);
			}
			xML_GameData_System_Guide_Data = null;
		}
		return flag;
	}

	/// <summary>
	/// Same pattern for guides 3, 4 and 5, except that a guide qualifies when its need_index equals
	/// the given quest index.
	/// </summary>
	public bool CheckSystemGuideQuest(int index)
	{
		bool flag = false;
		XML_GameData_Table xML_GameData_Table = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
		XML_GameData_System_Guide_Data xML_GameData_System_Guide_Data = null;
		xML_GameData_System_Guide_Data = xML_GameData_Table.tabledata[0].system_guide[0].system_guide.Find((XML_GameData_System_Guide_Data s) => s.index == 3);
		if (xML_GameData_System_Guide_Data != null)
		{
			if (index == xML_GameData_System_Guide_Data.need_index && !flag)
			{
				flag = Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT(3);
			}
			xML_GameData_System_Guide_Data = null;
		}
		xML_GameData_System_Guide_Data = xML_GameData_Table.tabledata[0].system_guide[0].system_guide.Find((XML_GameData_System_Guide_Data s) => s.index == 4);
		if (xML_GameData_System_Guide_Data != null)
		{
			if (index == xML_GameData_System_Guide_Data.need_index && !flag)
			{
				flag = Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT(4);
			}
			xML_GameData_System_Guide_Data = null;
		}
		xML_GameData_System_Guide_Data = xML_GameData_Table.tabledata[0].system_guide[0].system_guide.Find((XML_GameData_System_Guide_Data s) => s.index == 5);
		if (xML_GameData_System_Guide_Data != null)
		{
			if (index == xML_GameData_System_Guide_Data.need_index && !flag)
			{
				flag = Network_Send.Instance.C2G_SYSTEM_GUIDE_ACCEPT(5);
			}
			xML_GameData_System_Guide_Data = null;
		}
		return flag;
	}

	/// <summary>
	/// Opens the tutorial for the first pending entry, one with value 0, whose guide row has
	/// restart 2, and then stops.
	/// </summary>
	public void CheckSystemGuideOpen()
	{
		using (Dictionary<int, int>.Enumerator enumerator = SystemGuideList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, int> kv = enumerator.Current;
				if (kv.Value == 0)
				{
					XML_GameData_Table xML_GameData_Table = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
					XML_GameData_System_Guide_Data xML_GameData_System_Guide_Data = xML_GameData_Table.tabledata[0].system_guide[0].system_guide.Find((XML_GameData_System_Guide_Data s) => s.index == kv.Key);
					if (xML_GameData_System_Guide_Data != null && xML_GameData_System_Guide_Data.restart == 2)
					{
						UIGameMenu.instance.OpenIngameTutorial(kv.Key);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the key of the first entry whose value equals step, or 0 when none does.
	/// </summary>
	public int GetSystemguideStep(int step)
	{
		int result = 0;
		foreach (KeyValuePair<int, int> systemGuide in SystemGuideList)
		{
			if (systemGuide.Value == step)
			{
				result = systemGuide.Key;
				break;
			}
		}
		return result;
	}

	public int GetUID()
	{
		return monsterUID--;
	}

	/// <summary>
	/// skillType 1 sums each active skill's level minus 1, so level-1 skills add nothing; levels 1,
	/// 3 and 4 give 0 + 2 + 3 = 5. skillType 2 sums passive levels as they stand, and any other
	/// type, or a null playerData, gives 0.
	/// </summary>
	public int GetPlayerTotalSkillLevel(int skillType)
	{
		int num = 0;
		if (playerData != null)
		{
			if (skillType == 1)
			{
				foreach (KeyValuePair<int, PlayerData.ActiveSkillInfo> activeSkill in playerData.ActiveSkillList)
				{
					num += activeSkill.Value.level - 1;
				}
			}
			if (skillType == 2)
			{
				foreach (KeyValuePair<int, int> passiveSkill in playerData.PassiveSkillList)
				{
					num += passiveSkill.Value;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Appends ".prefab" when the path lacks it, then attaches the loaded effect under the object's
	/// animator with a reset local transform. A failed load does nothing.
	/// </summary>
	public void ShowEffectTarget(ObjectData data, string path)
	{
		if (!path.Contains(".prefab"))
		{
			path += ".prefab";
		}
		GameObject gameObject = MonoSingleton<ResourceManager>.instance.LoadEffect(path) as GameObject;
		if (gameObject != null)
		{
			gameObject = (GameObject)UnityEngine.Object.Instantiate(gameObject);
			gameObject.transform.parent = data.animator.gameObject.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
		}
	}
}
