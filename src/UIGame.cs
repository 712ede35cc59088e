/*
 * Drives the in-game HUD from one scene-wide singleton. It keeps pooled widgets alive and reuses
 * them: floating damage numbers, world-space name and HP gauges, and minimap markers. Awake builds
 * the pools. ShowDamage and AddText fill damage numbers and LateUpdate expires them, while
 * ShowObjInfo and SetMiniMap place gauges and markers. Update polls input for tap-targeting, paces
 * queued drop-item popups, fires a delayed level-up effect and rebuilds a three-slot list of
 * nearby players. The remaining public methods are button handlers, and the top-menu "new" badges,
 * which are kept in UiMenuNewList and shown through OnRecvNewInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using LantaRex;
using MiroZa;

public class UIGame : MonoBehaviour {
	/// <summary>
	/// One pooled damage-number slot. lifeTime counts down in LateUpdate and hides the widget once
	/// it drops below zero. The slot counts as free whenever its widget's GameObject is inactive.
	/// </summary>
	private class TextObj {
		public float lifeTime;
		public UIDamageTextItem obj;	
		public Vector3 pos = new Vector3();

		public TextObj() {
			lifeTime = 0f;
			obj = null;
			pos = Vector3.zero;
		}
	}

	/// <summary>
	/// Set in Awake, so it stays null until this component has woken; the last UIGame to wake wins.
	/// </summary>
	private static UIGame _instance = null;
	public static UIGame instance {
		get { return UIGame._instance; }
		set { UIGame._instance = value; }
	}
	public GameObject root;

    public GameObject dungeonInfoUI;
    public UILabel dungeonInfoText;
    public GameObject newConnectRewardObj;

    public UIGameStick uiStick;
    public GameObject padUI;
	
	public GameObject ingameUI;
	public GameObject objectInfoUI;
	
	public UILabel goPopup_Name;
	public UIPartyHPManager uiHPGaugeMgr;
	
	public GameObject goQuestInfo;
	public GameObject goPartyInfo;
	public GameObject goPopup_Player;

	public UIRaidSearchingBtn Raid_button;
	public GameObject Raid_Info;
	public UILabel Raid_Label;
	public UILabel Raid_Label_Time;
    public GameObject[] arrTutorialHideUI;
    public GameObject[] arrSingleHideUI;

    /// <summary>
    /// Held here for other code to read and write through RAID_PLAY_TIME; nothing in this class
    /// reads it.
    /// </summary>
    private int m_nRaidPlayTime = 0;
	public int RAID_PLAY_TIME
	{
		get	{ return m_nRaidPlayTime; }
		set	{ m_nRaidPlayTime = value; }
	}
	public bool isPlayRaid = false;

    public GameObject DropItemSlot;
    
	// 맵로드시 맵명
	public UISprite mapLoadSpr;
    public UILabel GmLabel;

	private byte m_nRaidIndex = 0;
	public byte RAID_INDEX
	{
		get	{ return m_nRaidIndex; }
		set	{ m_nRaidIndex = value; }
	}

	// =============== MiniMap ============
	public GameObject playerDirection;
	public Transform minimapRoot;
	public UISprite minimapSprite;
	public UILabel mapName;
	public float minimapSizeX;
	public float minimapSizeY;
	public float minimapOffsetX;
	public float minimapOffsetY;
    public List<AudioClip> uisoundList = new List<AudioClip>();

    public GameObject autoBtnObj;
    public GameObject autoOn;
	
	private Camera _cameraUI;

	// ============ Damage Text ========
	private List<GameObject> _objectInfoList = new List<GameObject>();
	
	/// <summary>
	/// Fixed size of the damage-text pool; AddText never grows it, so a 51st simultaneous number is
	/// silently dropped.
	/// </summary>
	int _maxDamageTextPoolCount = 50;
    List<TextObj> _damageTextList = new List<TextObj>();

	public PostEffectsBase _blurEffect;

	public UIAtlas[] ArrAtlas;

	public UISignatureSlot sigSkillSlot;
	public UILabel targetNameTagLable;

	public GameObject TopMenu;

	public GameObject[] arrNearPlayer;
	public UILabel[] arrNearPlayerName;
	public UILabel[] arrNearPlayerDist;
	public UISprite[] arrNearPlayerSpr;
	public GameObject targetRefreshBtn;

	public int itemOverUsingCount =0;

	/// <summary>
	/// Bitmask of every physics layer except SafeZone, built in Awake and passed to the tap raycast
	/// so SafeZone colliders never block a tap.
	/// </summary>
	private int targetLayerMask;
	/// <summary>
	/// OID of the last tapped character, read later by OnParty_Invite to find whom to invite.
	/// </summary>
	private int m_TouchID;
	/// <summary>
	/// Maximum random jitter, in UI local units, applied to each damage number's position by
	/// AddText.
	/// </summary>
	public int textRandomValue;

    /// <summary>
    /// Registers the singleton and disables the blur effect at start. It then fills the damage-text
    /// pool (parented under objectInfoUI) and the minimap-marker pool (parented beside the minimap
    /// sprite). It also caches the drop-item prefab and builds the raycast mask.
    /// </summary>
    void Awake() {
        _instance = this;
        _cameraUI = GetComponentInChildren<Camera>();
        _blurEffect = GetComponentInChildren<PostEffectsBase>();
        if (_blurEffect != null) {
            _blurEffect.enabled = false;
        }

        GameObject obj = ResourceManager.instance.LoadUI("UI/DamageTextItem") as GameObject;
        for (int i = 0; i < _maxDamageTextPoolCount; i++) {
            obj = Instantiate(obj, Vector3.zero, Quaternion.identity);
            obj.transform.parent = objectInfoUI.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;

            TextObj textObj = new TextObj();
            textObj.obj = obj.GetComponent<UIDamageTextItem>();
            _damageTextList.Add(textObj);
        }

		obj = ResourceManager.instance.LoadUI("UI/MonsterPoint") as GameObject;
		for (int i = 0; i < _maxMonsterPointCount; i++) {
			obj = Instantiate(obj, Vector3.zero, Quaternion.identity);
			obj.transform.parent = minimapSprite.transform.parent;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			// Zero scale is the pool's "free" marker, which getObjectPos checks, so new markers
			// start hidden and unclaimed.
			obj.transform.localScale = Vector3.zero;
			_monsterPointList.Add(obj);
		}

		// Starts with the raid search button closed, without sending anything to the server.
		Raid_button.CloseNonSend();

        dropCashing = ResourceManager.instance.LoadUI("UI/UIItem/UIDropItem") as GameObject;

		targetLayerMask = 1 << LayerMask.NameToLayer("SafeZone");
		// Inverting the single SafeZone bit gives "all layers but SafeZone", e.g. if SafeZone is
		// layer 8 the mask is ~256.
		targetLayerMask = ~targetLayerMask;
	}

	/// <summary>
	/// Returns the first gauge whose scale is zero, meaning free. When none is free it clones entry
	/// 0 and appends the clone, so the pool grows on demand and needs at least one entry to exist
	/// before the first call.
	/// </summary>
	private GameObject getGageBar()
	{
		for (int i = 0; i < _objectInfoList.Count; i++) {
			if (_objectInfoList[i].transform.localScale == Vector3.zero) {
				return _objectInfoList[i];
			}
		}
		GameObject obj = Instantiate(_objectInfoList[0], Vector3.zero, Quaternion.identity);
		obj.transform.parent = objectInfoUI.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.zero;

		_objectInfoList.Add(obj);

		return obj;
	}

	private List<GameObject> _monsterPointList = new List<GameObject>();
	private int _maxMonsterPointCount = 20;
	/// <summary>
	/// Same zero-scale pooling as getGageBar, for minimap markers: it reuses a hidden marker or
	/// clones the first one. The caller must set scale to one to claim the marker.
	/// </summary>
	public GameObject getObjectPos()
	{
		for (int i = 0; i < _monsterPointList.Count; i++) {
			
			if (_monsterPointList[i].transform.localScale == Vector3.zero) {
				return _monsterPointList[i];
			}
		}
		GameObject obj = Instantiate(_monsterPointList[0], Vector3.zero, Quaternion.identity);
		obj.transform.parent = minimapSprite.transform.parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.zero;

		_monsterPointList.Add(obj);
		
		return obj;
	}

	void CheckPartyHP () {
		
	}

	/// <summary>
	/// Handles a left-click or tap on a character. It ignores taps over NGUI widgets other than the
	/// pad, and casts up to 1000 units from the main camera through every layer except SafeZone.
	/// </summary>
	void _CheckTargetInfo()
	{
		if (Input.GetMouseButtonDown(0)) {
			//NGUI 체크
			if (UICamera.hoveredObject != null && UICamera.hoveredObject.name != "Pad") {
				return;
			}
			
			if (Camera.main == null) return;
			
			RaycastHit rayCastHit ;
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast(ray, out rayCastHit, 1000, targetLayerMask)) {
				Transform tr = rayCastHit.transform;	
				if (rayCastHit.transform != null && rayCastHit.transform.GetComponent<CharAnimator>() != null) {
					ObjectData targetObject = null;

					if (rayCastHit.transform.GetComponent<CharAnimator>()) {
						targetObject = rayCastHit.transform.GetComponent<CharAnimator>().objData;
						// Tapping the local player's own character does nothing, so the player can
						// never target themselves.
						if (targetObject == ObjectManager.instance.playerObject) {
							return;
						}
						// The tapped object becomes the local player's user-selected target, and
						// its OID is remembered for a later party invite.
						ObjectManager.instance.playerData.objectData.animator.userSelectTargetData = targetObject;
						m_TouchID = targetObject.nOID;

						if(goPopup_Player.activeSelf)
							goPopup_Player.SetActive(false);
						_IsPlayerUI(targetObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows the player popup with the name only when the data has a non-zero nPID, which this code
	/// treats as "is a player"; for non-players it hides the popup. Returns that same player flag.
	/// </summary>
	bool _IsPlayerUI ( ObjectData obj_data )
	{
		bool isPlayer = false;
		if (obj_data.nPID == 0) {
			isPlayer = false;
			goPopup_Player.SetActive(false);
		} else {
			isPlayer = true;
			goPopup_Player.SetActive(true);
			goPopup_Name.text = obj_data.szName;
		}

		return isPlayer;
	}
	
	public void OnRaid_MatchStart(byte raidIndex)
	{
		Raid_button.StartSearching(raidIndex);
	}
	
	
	public void OnRaid_Cancel()
	{
		// Sends the leave request using the raid index stored on the player data, not RAID_INDEX
		// on this class.
		Network_Send.Instance.C2G_RAID_MATCHING_LEAVE((byte)ObjectManager.instance.playerData.PLAY_RAID_INDEX);
		Raid_button.Close();
	}

	/// <summary>
	/// Invites the character last tapped in _CheckTargetInfo. It refuses when the party already has
	/// 5 or more members (warning 5116, popup closed) or while a raid search is running (warning
	/// 20073, popup left open).
	/// </summary>
	public void OnParty_Invite()
	{
		ObjectData target = ObjectManager.instance.GetObject(m_TouchID);

		if (ObjectManager.instance.playerData.List_PartyMembers.Count >= 5) {
			CommonUtil.OpenWarningMsg(5116, false);
			OnClose_PartyButton();
			return;
		}

		if(UIRaidSearchingBtn.instance != null && UIRaidSearchingBtn.instance.isSearching) {
			CommonUtil.OpenWarningMsg(20073, false);
			return;
		}

		// Achievement progress for partying is counted as soon as an invite is sent, before any
		// reply.
		ClientAchievementManager.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.PARTY, 1, (int)1);

		Network_Send.Instance.C2G_Party_Invite(target.szName);
		OnClose_PartyButton();
	}
	
	public void OnClose_PartyButton()
	{
		goPopup_Player.SetActive(false);
	}

	/// <summary>
	/// Clears the kept targets, so on the next Update the three nearby-player slots are refilled
	/// entirely at random.
	/// </summary>
	public void RefreshTarger()
	{
		for (int i = 0; i < targetPlayerList.Length; i++) {
			targetPlayerList[i] = null;
		}
	}
	
	/// <summary>
	/// Per-frame HUD work: hide the minimap during tutorials, check taps, fire a pending level-up
	/// effect, show at most one queued drop item, and rebuild the nearby-player target panel.
	/// </summary>
	void Update () {
		if (TutorialManager.instance != null) {
			minimapRoot.gameObject.SetActive(false);
		}
		_CheckTargetInfo();

		// ShowLevelUP sets a 0.3 s delay, so the effect appears about 0.3 s after the call;
		// CreateLevelupEffect clears the flag so it fires once.
		if(_isLevelup) {
            _delayTime -= Time.deltaTime;
            if (_delayTime <= 0) {
                CreateLevelupEffect();
            }
        }

        // Drop items are shown last-in first-out, one every Cooltime (0.25 s). With currCooltime
        // starting at 0, the first item appears on the next frame, e.g. four drops take about 0.75
        // s more to finish.
        if (dropList.Count > 0) {
            currCooltime -= Time.deltaTime;
            if (currCooltime <= 0) {

                GameObject obj = UnityEngine.Object.Instantiate(dropCashing);
                obj.transform.parent = DropItemSlot.transform;
                CommonUtil.InitTransform(obj.transform);
                obj.GetComponent<UIDropItem>().SetDropItem(dropList[dropList.Count - 1]);
                dropList.RemoveAt(dropList.Count - 1);
                currCooltime = Cooltime;
            }
        }

		// The panel is hidden when the player's isShowTargetUI is 0. A null playerData falls to
		// the else branch and still runs the selection.
		if(ObjectManager.instance.playerData != null &&
		   ObjectManager.instance.playerData.isShowTargetUI == 0) { 
			for(int i = 0; i < arrNearPlayer.Length; ++i) {
				arrNearPlayer[i].SetActive(false);
			}
			if(targetRefreshBtn != null) {
				targetRefreshBtn.SetActive(false);
			}
		}
		else { 
            // Target selection keeps earlier targets that are still nearby and tops up to three
            // from a shuffle of the rest. Example: targets [A, B, null] with nearby [B, C, D] drop
            // A and keep B, then shuffle [C, D] and add one, giving [B, C] or [B, D].
            finalTagetList.Clear();
            //타겟들 유효한지 확인
            for (int i = 0; i < targetPlayerList.Length; i++) {
                if (targetPlayerList[i] != null) {
                    if (!nearPlayerList.Contains(targetPlayerList[i])) {
                        targetPlayerList[i] = null;
                    }
                }
                if (targetPlayerList[i] != null) {
                    finalTagetList.Add(targetPlayerList[i]);
                }
            }

            //타겟 아닌 놈들 탈락
            suffleTargetList.Clear();
            for (int i = 0; i < nearPlayerList.Count; i++) {
                if (!finalTagetList.Contains(nearPlayerList[i])) {
                    suffleTargetList.Add(nearPlayerList[i]);
                }
            }

            //근처 플레이어들 셔플
            for (int i = suffleTargetList.Count - 1; i > 0; i--) {
				int j = UnityEngine.Random.Range(0, i + 1);
				PlayerData tmp = suffleTargetList[i];
				suffleTargetList[i] = suffleTargetList[j];
				suffleTargetList[j] = tmp;
			}

            //3명까지 채우기
            while (finalTagetList.Count < 3) {
                if (suffleTargetList.Count == 0) {
                    break;
                }
                finalTagetList.Add(suffleTargetList[0]);
                suffleTargetList.RemoveAt(0);
            }
			// The array is replaced by one sized to the result, so it may hold fewer than three
			// entries. It no longer contains nulls until RefreshTarger clears it.
			targetPlayerList = finalTagetList.ToArray();


			if(targetRefreshBtn != null) {
				if(finalTagetList.Count > 0) {
					targetRefreshBtn.SetActive(true);
				}
				else {
					targetRefreshBtn.SetActive(false);
				}
			}


			//타겟 출력
			for(int i = 0; i < finalTagetList.Count; ++i) {
				// Extra targets beyond the number of UI slots are not shown.
				if(i >= arrNearPlayer.Length) break;

				arrNearPlayer[i].SetActive(true);
				arrNearPlayerName[i].text = finalTagetList[i].szName;
				// Distance is truncated to a whole number and formatted with group separators,
				// e.g. 1234.7 becomes "1,234m".
				arrNearPlayerDist[i].text = string.Format("{0:N0}m", ((int)finalTagetList[i].distFromPlayer));
				// byClass values 0 to 3 choose the class icon; any other value leaves the sprite
				// from the previous frame.
				if(finalTagetList[i].charType.byClass == 0) {
					arrNearPlayerSpr[i].spriteName = "target_pala";
				}
				else if(finalTagetList[i].charType.byClass == 1) {
					arrNearPlayerSpr[i].spriteName = "target_lan";
				}
				else if(finalTagetList[i].charType.byClass == 2) {
					arrNearPlayerSpr[i].spriteName = "target_edge";
				}
				else if(finalTagetList[i].charType.byClass == 3) {
					arrNearPlayerSpr[i].spriteName = "target_gun";
				}
			}
			//타겟 비우기
			for(int i = finalTagetList.Count; i < arrNearPlayer.Length; ++i) {
				arrNearPlayer[i].SetActive(false);
			}
		}
    }

    /// <summary>
    /// Items waiting to be shown as drop popups, filled by AddDropItem and drained by Update from
    /// the end.
    /// </summary>
    List<ItemData> dropList = new List<ItemData>();
    /// <summary>
    /// Drop-item popup prefab loaded once in Awake and cloned per item.
    /// </summary>
    GameObject dropCashing;
    float currCooltime = 0;
    float Cooltime = 0.25f;

	/// <summary>
	/// Ages every visible damage number by the frame time. A number set to 1.5 s by AddText hides
	/// after roughly 1.5 s. Nothing ages while there is no main camera.
	/// </summary>
	void LateUpdate() {
		if (Camera.main == null) return;

        if (_damageTextList != null) {
            for (int i = 0; i < _damageTextList.Count; i++) {
                if (_damageTextList[i].obj != null && _damageTextList[i].obj.gameObject.activeSelf) {
                    _damageTextList[i].lifeTime -= Time.deltaTime;
                    if (_damageTextList[i].lifeTime < 0) {
                        _damageTextList[i].obj.SetActive(false);
                    }
                }
            }
        }
	}

	/// <summary>
	/// Updates the minimap. For the player it rotates the direction arrow and slides the map sprite
	/// under it. For anything else it shows the monster marker (child 0) or the other marker (child
	/// 1), placed relative to the player.
	/// </summary>
	void SetMiniMap ( GameObject obj, GameObject pointObj, bool isPlayer, bool isMonster ) {

		if(isPlayer)
		{
			Quaternion quat = obj.transform.rotation;
			// World yaw grows clockwise seen from above, while UI z rotation grows
			// counter-clockwise, so the angle is mirrored: yaw 90 gives z 270.
			float rot = 360 - quat.eulerAngles.y;
			playerDirection.transform.localRotation = Quaternion.Euler(new Vector3(0,0,rot));


			Vector3 objPos = obj.transform.position;
			Vector3 mapPos = Vector3.zero;
			
			objPos.x = objPos.x - minimapOffsetX;
			objPos.z = objPos.z - minimapOffsetY;
			
			// The map moves opposite to the player so the player stays centred. minimapSizeX world
			// units span 1024 UI units, e.g. size 200, offset 0 and x = 50 give a map x of -256.
			mapPos.x = -(1024 * objPos.x/minimapSizeX);
			mapPos.y = -(1024 * objPos.z/minimapSizeY);
			
			minimapSprite.gameObject.transform.localPosition = mapPos;
		}
		else
		{


			if(isMonster){
				pointObj.transform.GetChild(0).transform.localScale = Vector3.one;
				pointObj.transform.GetChild(1).transform.localScale = Vector3.zero;
			}
			else
			{
				pointObj.transform.GetChild(0).transform.localScale = Vector3.zero;
				pointObj.transform.GetChild(1).transform.localScale = Vector3.one;
			}

			Vector3 myPos = ObjectManager.instance.playerData.objectData.gameObject.transform.position;

			Vector3 objPos = obj.transform.position;
			Vector3 objPosBuffer = objPos - myPos;
			Vector3 mapPos = Vector3.zero;

			// Offset from the player, scaled the same way, e.g. 10 units east with size 200 gives
			// 51.2 UI units right of centre.
			mapPos.x = objPosBuffer.x * 1024/minimapSizeX;
			mapPos.y = objPosBuffer.z * 1024/minimapSizeY;
			

			pointObj.transform.localPosition = mapPos;
		}
	}

	void ShowTargetInfo () {
	}
	
	/// <summary>
	/// Places name and HP gauges over every non-object entity with a live GameObject. It takes
	/// gauges and minimap markers from the pools on first sight and returns both to the pools once
	/// the entity's GameObject is gone.
	/// </summary>
	void ShowObjInfo () {
		if (ObjectManager.instance == null || ObjectManager.instance.playerData == null  
			|| ObjectManager.instance.playerData.objectData == null)
			return;

		GameObject obj = ObjectManager.instance.playerData.objectData.gameObject;
		if (obj != null ) {
			UISprite gageObj = null;
			UILabel nameObj = null;
			UISprite hpObj = null;
			Vector3 pos;
			int count = 0;
			foreach (KeyValuePair<int, ObjectData> kv in ObjectManager.instance.objectList) {

				if (kv.Value.isObject == true) {
					continue;
				}

				// Zero scale hands the gauge and marker back to their pools, and clearing the
				// references lets a new pair be taken if the GameObject returns.
				if (kv.Value.gameObject == null) {
					if (kv.Value.gageBar != null) {
						kv.Value.gageBar.transform.localScale = Vector3.zero;
						kv.Value.gageBar = null;
						kv.Value.objectPosUI.transform.localScale = Vector3.zero;
						kv.Value.objectPosUI = null;
					}
					continue;
				}

				if (kv.Value.gageBar == null) {
					kv.Value.gageBar = getGageBar();
					kv.Value.gageBar.transform.localScale = Vector3.one;
					kv.Value.objectPosUI = getObjectPos();
					kv.Value.objectPosUI.transform.localScale = Vector3.one;
				}

				// Child 2 of the gauge is its bar background sprite. The first UISprite found in
				// children is the fill whose fillAmount shows HP.
				gageObj = kv.Value.gageBar.transform.GetChild(2).gameObject.GetComponent<UISprite>();
				nameObj = kv.Value.gageBar.GetComponentInChildren<UILabel>();
				hpObj = kv.Value.gageBar.GetComponentInChildren<UISprite>();

				// && binds tighter than ||, so this hides the gauge for an untargeted ordinary
				// monster outside player-vs-monster battle, and for any entity with 0 or less
				// current HP regardless of type.
				if (kv.Value.isBossMonster == false && kv.Value.isMonster == true && kv.Value.isPlayerVsMonsterBattle == false && ObjectManager.instance.playerObject.animator._targetData != kv.Value || kv.Value.status.cur_hp <= 0) {
					nameObj.cachedTransform.localScale = Vector3.zero;
					hpObj.cachedTransform.localScale = Vector3.zero;
					gageObj.cachedTransform.localScale = Vector3.zero;
				} 
				else 
				{
					// Untargeted bosses outside player-vs-monster battle stay hidden and skip
					// repositioning.
					if (kv.Value.isBossMonster == true && kv.Value.isPlayerVsMonsterBattle == false && ObjectManager.instance.playerObject.animator._targetData != kv.Value) {
						nameObj.cachedTransform.localScale = Vector3.zero;
						hpObj.cachedTransform.localScale = Vector3.zero;
						gageObj.cachedTransform.localScale = Vector3.zero;
						continue;
					}

					// Negative OIDs are hidden and skipped.
					if (kv.Value.nOID < 0)
					{
						nameObj.cachedTransform.localScale = Vector3.zero;
						hpObj.cachedTransform.localScale = Vector3.zero;
						gageObj.cachedTransform.localScale = Vector3.zero;
						continue;
					}

					if (kv.Value.playerData != null) {
						nameObj.text = kv.Value.playerData.szName;
					} else {
						nameObj.text = kv.Value.szName;
					}
					// The current target shows name and HP. A battle monster shows HP too.
					// Everything else shows only its name.
					if (ObjectManager.instance.playerObject.animator._targetData == kv.Value) {
						nameObj.cachedTransform.localScale = Vector3.one;
						hpObj.cachedTransform.localScale = Vector3.one;
						gageObj.cachedTransform.localScale = Vector3.one;

						// Fill ratio of current to max HP, e.g. 750 of 1000 gives 0.75.
						hpObj.fillAmount = (float)kv.Value.status.cur_hp / (float)kv.Value.status.max_hp;
					} 
					else
					{
						if (kv.Value.isMonster == true && kv.Value.isPlayerVsMonsterBattle == true) {
							nameObj.cachedTransform.localScale = Vector3.one;
							hpObj.cachedTransform.localScale = Vector3.one;
							gageObj.cachedTransform.localScale = Vector3.one;
							
							hpObj.fillAmount = (float)kv.Value.status.cur_hp / (float)kv.Value.status.max_hp;

							kv.Value.gageBarCoolTime += Time.deltaTime;
						}
						else
						{
							nameObj.cachedTransform.localScale = Vector3.one;
							hpObj.cachedTransform.localScale = Vector3.zero;
							gageObj.cachedTransform.localScale = Vector3.zero;
						}
					}
					
					pos = kv.Value.gameObject.transform.position;
					
					// objHeight is in hundredths of a world unit, e.g. 180 lifts the gauge 1.8
					// units; zero means a default of 2 units.
					if (kv.Value.objHeight != 0)
						pos.y += kv.Value.objHeight * 0.01f;
					else
						pos.y += 2;
					
					// Projects the world point through the main camera onto the UI camera so the
					// gauge follows the entity on screen.
					NGUIMath.OverlayPosition(kv.Value.gageBar.transform, pos,Camera.main, _cameraUI);
					count++;
				}
			}
		}
	}

	/// <summary>
	/// Shows the numbers for one damage event, plus HP or MP absorbed by the player and damage
	/// reflected onto the attacker. Events not involving the player are filtered out first.
	/// </summary>
	public void ShowDamage(Vector3 pos, ObjectData.DamageInfo damageInfo) {
		// Returns early only when the player is neither attacker nor target and the attacker's
		// data exists with another owner. A null attackerData lets the event through.
		if (damageInfo.attacker != ObjectManager.instance.playerObject.nOID && damageInfo.target != ObjectManager.instance.playerObject.nOID && damageInfo.attackerData != null && damageInfo.attackerData.ownerID != ObjectManager.instance.playerObject.nOID) {
			return;
		}
		
		Vector3 characterPos = pos;

		ObjectData targetObj = ObjectManager.instance.GetObject(damageInfo.target);
		if (targetObj == null) {
			return;
		}
		if (targetObj.objHeight != 0) {
			// The number sits half a unit below the gauge height, e.g. objHeight 250 gives +2.0;
			// without a height it uses +1.5.
			characterPos.y += targetObj.objHeight * 0.01f - 0.5f;
		} else {
			characterPos.y += 1.5f;
		}

		bool isPlayer = false;

		// isPlayer tells AddText whether the number is for damage taken by the local player.
		if (targetObj.nPID == ObjectManager.instance.playerUID) {
			isPlayer = true;
		}
		
		// During a tutorial, hits dealt by NPCs are not shown.
		if (TutorialManager.instance != null) {
			ObjectData obj = ObjectManager.instance.GetObject(damageInfo.attacker);
			if (obj != null) {
				if (obj.isNPC == true) {
					return;
				}
			}
		}
		
		AddText(characterPos,damageInfo.damage, damageInfo.flag, isPlayer);
		
		// Absorb numbers are drawn over the player as attacker. They pass the client flag so the
		// enum type is used as given.
		if (damageInfo.Absorb_HP > 0 && damageInfo.attacker == ObjectManager.instance.playerData.nOID) {
			targetObj = ObjectManager.instance.GetObject(damageInfo.attacker);
			if (targetObj != null) {
				if (targetObj.gameObject != null) {
					characterPos = targetObj.gameObject	.transform.position;
				} else {
					characterPos = targetObj.orgPos.pos;
				}
				if (targetObj.objHeight != 0) {
					characterPos.y += targetObj.objHeight * 0.01f - 0.5f;
				} else {
					characterPos.y += 1.5f;
				}
				AddText(characterPos,damageInfo.Absorb_HP, (int)UIDamageTextItem.DAMAGETEXTTYPE.PLAYERHPABSORB, true, true);
			}
		}
		if (damageInfo.Absorb_MP > 0 && damageInfo.attacker == ObjectManager.instance.playerData.nOID) {
			targetObj = ObjectManager.instance.GetObject(damageInfo.attacker);
			if (targetObj != null) {
				if (targetObj.gameObject != null) {
					characterPos = targetObj.gameObject	.transform.position;
				} else {
					characterPos = targetObj.orgPos.pos;
				}
				if (targetObj.objHeight != 0) {
					characterPos.y += targetObj.objHeight * 0.01f - 0.5f;
				} else {
					characterPos.y += 1.5f;
				}
				AddText(characterPos,damageInfo.Absorb_MP, (int)UIDamageTextItem.DAMAGETEXTTYPE.PLAYERMPABSORB, true, true);
			}
		}
		// Reflection is drawn over the attacker with flag 128, which AddText resolves to
		// REFLECTION when no critical, double or miss bit is set.
		if (damageInfo.ReflectionDamage > 0 && damageInfo.target == ObjectManager.instance.playerData.nOID) {
			targetObj = ObjectManager.instance.GetObject(damageInfo.attacker);
			if (targetObj != null) {
				if (targetObj.gameObject != null) {
					characterPos = targetObj.gameObject	.transform.position;
				} else {
					characterPos = targetObj.orgPos.pos;
				}
				if (targetObj.objHeight != 0) {
					characterPos.y += targetObj.objHeight * 0.01f - 0.5f;
				} else {
					characterPos.y += 1.5f;
				}
				AddText(characterPos,damageInfo.ReflectionDamage, 128, false, false);
			}
		}
		
	}

	/// <summary>
	/// Takes the first inactive pooled widget, picks a text style from the flag bits, converts the
	/// world point to UI local space with random jitter, and gives the number 1.5 s to live.
	/// </summary>
	public void AddText(Vector3 worldPos, int damage, int flag, bool isPlayer, bool isClientFlag = false) {
		
		if (TutorialManager.instance != null) {
			if (isPlayer) {
				// In a tutorial, misses and zero damage on the player are not shown.
				if (damage == 0 || (flag & 2) > 0) {
					return;
				}
			} else {
				Debug.Log ("오류찾기");
			}
		}
		
        TextObj textObj = null;
        if (_damageTextList != null) {
            for (int i = 0; i < _damageTextList.Count; i++) {
				if (_damageTextList[i].obj.gameObject.activeSelf == false) {
					textObj = _damageTextList[i];
					break;
				}
			}
		}

		// Returns without showing anything when every pooled widget is in use.
		if (textObj == null || textObj.obj == null) {
			return;
		}
		
		textObj.obj.SetActive(true);
		textObj.pos = worldPos;
		textObj.obj.transform.parent = objectInfoUI.transform;

		UIDamageTextItem.DAMAGETEXTTYPE type;
		// Flag bits as used here: 1 critical, 256 double, 2 miss, 128 reflection. Critical is
		// tested first and miss before reflection, so 257 gives CRITICALDOUBLE and 130 gives MISS.
		if(!isClientFlag) {
			//플레이어 공격 데미지
			if((flag&1)>0){ //크리티컬
				if((flag&256)>0) {
					type = UIDamageTextItem.DAMAGETEXTTYPE.CRITICALDOUBLE;
				}
				else {
					type = UIDamageTextItem.DAMAGETEXTTYPE.CRITICAL;
				}
			}
			else {
				if((flag&256)>0) {
					type = UIDamageTextItem.DAMAGETEXTTYPE.DOUBLE;
				}
				else if(damage == 0 || (flag & 2) > 0) {
					type = UIDamageTextItem.DAMAGETEXTTYPE.MISS;
				}
				else if((flag & 128) > 0) {
					type = UIDamageTextItem.DAMAGETEXTTYPE.REFLECTION;
				}
				else {
					type = UIDamageTextItem.DAMAGETEXTTYPE.NORMAL;
				}
			}
		}
		else {
			// With isClientFlag, flag is read directly as a DAMAGETEXTTYPE value.
			type = (UIDamageTextItem.DAMAGETEXTTYPE)flag;
		}
		
		textObj.obj.SetDamage(isPlayer,type, damage);
		
		// World to main-camera viewport to UI-camera world, then into this transform's local
		// space. Zeroing z keeps the point on the UI camera's near plane.
		Vector3 characterViewportPos = Camera.main.WorldToViewportPoint(worldPos);
		characterViewportPos.z = 0;
		Vector3 characterCameraUIPos = _cameraUI.ViewportToWorldPoint(characterViewportPos);
		characterCameraUIPos = transform.InverseTransformPoint(characterCameraUIPos);

		// Integer Range excludes its max. x lands in [x - r, x + r) and y in [y, y + r), so
		// numbers only drift upward; with r = 0 the position is unchanged.
		characterCameraUIPos = new Vector3(
			UnityEngine.Random.Range((int)(characterCameraUIPos.x - textRandomValue),	(int)(characterCameraUIPos.x + textRandomValue)),
			UnityEngine.Random.Range((int)(characterCameraUIPos.y),						(int)(characterCameraUIPos.y + textRandomValue)),
			characterCameraUIPos.z
		);
		
		textObj.obj.transform.localPosition = characterCameraUIPos;
		textObj.obj.transform.localRotation = Quaternion.identity;
		textObj.obj.transform.localScale = Vector3.one;
		
		textObj.lifeTime = 1.5f;
	}

	bool _isLevelup = false;
	int _nextLevel = 0;
    float _delayTime = 0;

	/// <summary>
	/// Queues the level-up effect for 0.3 s later. Calling again before it fires keeps only the
	/// newest level and restarts the delay.
	/// </summary>
	public void ShowLevelUP(int level) {
		_isLevelup = true;
		_nextLevel = level;
        _delayTime = 0.3f;

        SoundManager.instance.RunSound(43);
    }

	/// <summary>
	/// Spawns the level-up prefab under the menu root, writes the stored level into its label and
	/// clears the pending flag that Update polls.
	/// </summary>
	public void CreateLevelupEffect(bool isGrade = false) {
		//원래 isGrade면 레벨업이펙트 만들어주지 않았지만 레벨업 이펙트는 뜨게 설정.
		GameObject obj = UnityEngine.Object.Instantiate(ResourceManager.instance.LoadUI("UI/Level_Up") as GameObject,Vector3.zero, Quaternion.identity) as GameObject;
		obj.transform.parent = UIGameMenu.instance.goMenuRoot.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;

		UILabel lbLevel = obj.GetComponentInChildren<UILabel>() as UILabel;
		lbLevel.text = _nextLevel.ToString();

		_isLevelup = false;

		if (UIGameMenu.instance != null) {
			UIGameMenu.instance.PlayUISound("UI_LevelUP");
        }
    }

	/// <summary>
	/// Toggles auto-play. Turning it on clears the current target so the automatic logic picks its
	/// own. It is refused in a safe zone with system message 20043.
	/// </summary>
	public void ClickAutoBtn() {
		CharAnimator charAni = ObjectManager.instance.playerData.objectData.gameObject.GetComponent<CharAnimator>();
		if(charAni.isActiveAuto) {
			charAni.isActiveAuto = false;
			autoOn.SetActive(false);
		}
		else {
			if (charAni.isSafeZone) {
				charAni.isActiveAuto = false;
				autoOn.SetActive(false);
				ChatManager.instance.SendSystemMsg(20043);
				return;
			}
			charAni._targetData = null;
			charAni.isActiveAuto = true;
			autoOn.SetActive(true);
		}
	}

	/// <summary>
	/// Sets auto-play directly. Only enabling is blocked in a safe zone, and nothing happens when
	/// the player has no CharAnimator.
	/// </summary>
	public void SetAutoBtn(bool check)
	{
		CharAnimator charAni = ObjectManager.instance.playerData.objectData.gameObject.GetComponent<CharAnimator>();
		
		if(charAni != null)
		{
			if(charAni.isSafeZone && check) {
				charAni.isActiveAuto = false;
				autoOn.SetActive(false);
				ChatManager.instance.SendSystemMsg(20043);
				return;
			}
			charAni.isActiveAuto = check;
			autoOn.SetActive(check);
		}
	}
	/// <summary>
	/// Turns auto-play off and always hides the indicator, even when no CharAnimator is found.
	/// </summary>
	public void ReleaseAutoBtn() {
		CharAnimator charAni = ObjectManager.instance.playerData.objectData.gameObject.GetComponent<CharAnimator>();
		if(charAni != null && charAni.isActiveAuto) {
			charAni.isActiveAuto = false;
		}
		autoOn.SetActive(false);

	}

	/// <summary>
	/// The world map cannot be opened in single mode.
	/// </summary>
	public void ClickWorldMap() {
		if (Network_Send.Instance.singleMode == true) {
			return;
		}
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.WORLDMAP);
	}

	/// <summary>
	/// Acts as a toggle: it opens the menu when no menu window exists, and otherwise closes the
	/// open window and plays the close sound.
	/// </summary>
	public void ClickOpenMenu() {
		if (UIMenu.instance == null) {
			UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.MENU); 
		}
		else {
			UIGameMenu.instance.Close_Window();
			UIGameMenu.instance.PlayUISound("UI_Menu_02"); 
		}

	}
	
	public void ClickOpenConnectReward() {
		UIGameMenu.instance.PlayUISound("UI_Button_Click_01");
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.REWARD);
		if (UIConnectReward.instance != null) {
			UIConnectReward.instance.StartOpenScale();
		}
	}

	public void ClickOpenStore() {
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.STORE);
	}
	
	public void ClickOpenInventory() {
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.INVENTORY);
		// Clears the inventory "new" badge. effect keeps its default of true, so the alarm effect
		// is still spawned on that button.
		OnRecvNewInfo("inventory", false);
	}

	public void ClickOpenMail() {
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.MAIL);
		OnRecvNewInfo("mail", false);
	}

	public void ClickOpenQuest() {
		CommonUtil.OpenWarningMsg(6101,false);
	}

	public void ClickOpenChat() {
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.CHAT);
		OnRecvNewInfo("Chat", false);
	}
	
	public void ClickOpenPopupItemReceive() {
		if(UIPopupReceive.instance == null)
		{
			UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.POPUPITEMRECEIVE);
		}
	}
	public void ClickOpenFriend() {
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.FRIEND);
	}

	/// <summary>
	/// Nearby players supplied to this class. Update picks up to three of them as targets.
	/// </summary>
	public List<PlayerData> nearPlayerList = new List<PlayerData>();
	/// <summary>
	/// Targets kept between frames; Update replaces this array every frame, so its length can drop
	/// below 3.
	/// </summary>
	public PlayerData[] targetPlayerList = new PlayerData[3];
	List<PlayerData> finalTagetList = new List<PlayerData>();
	List<PlayerData> suffleTargetList = new List<PlayerData>();
	int m_nDotCount = 1;

	// 미니맵&행성맵 열기
	public void ClickMiniMap(GameObject obj) {

		// Toggles the minimap outside tutorials. The click sound is chosen from the state before
		// toggling: open plays _02 (closing) and closed plays _01.
		if (TutorialManager.instance == null)
		{
			if(minimapRoot.gameObject.activeSelf)
			{
				obj.GetComponent<UIPlaySound>().audioClip = uisoundList.Find(s => s.name == "UI_Button_Minimap_02");
			}
			else
			{
				obj.GetComponent<UIPlaySound>().audioClip = uisoundList.Find(s => s.name == "UI_Button_Minimap_01");
			}
			minimapRoot.gameObject.SetActive (!minimapRoot.gameObject.activeSelf);
		}
	}
	
	// 월드맵 열기	
	public void ClickMapInfo() {
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.WORLDMAP);
	}

	public void ReleaseDrag()
	{
		uiStick.OnDragEnd();
	}
	
	// 맵 이름 표시
	public void OnRecvMapName( string Name) {
		mapName.text = Name;
    }

    /// <summary>
    /// Updates every top-menu child whose name contains btnName as a substring, so one name can
    /// match several buttons. Each match may get an alarm effect, and its "new" child is shown or
    /// hidden by check.
    /// </summary>
    public void OnRecvNewInfo(string btnName, bool check = true, bool effect = true) {
        if(TopMenu == null) {
            return;
        }
        for(int i = 0; i < TopMenu.transform.childCount; i++) {
            if(TopMenu.transform.GetChild(i).name.Contains(btnName)) {
                if(effect)
                { 
                    GameObject obj = ResourceManager.instance.LoadEffect("Assets/Design/Fx/Prefabs/UI_Eff/UI_alram.prefab") as GameObject;
                    obj = Instantiate(obj);
                    obj.transform.parent = TopMenu.transform.GetChild(i);
                    CommonUtil.InitTransform(obj.transform);
                }

				Transform trs = CommonUtil.FindChild(TopMenu.transform.GetChild(i).transform, "new");
				if(trs != null)
				{
					trs.transform.gameObject.SetActive(check);
				}
            }
        }
    }

	/// <summary>
	/// Resets the stick when the HUD is disabled so a drag in progress does not stay held.
	/// </summary>
	void OnDisable() {
		
		if (uiStick != null) {
			uiStick.Reset();	
		}
	}

	/// <summary>
	/// Hides any damage numbers still visible when the HUD is re-enabled, so old numbers do not
	/// reappear.
	/// </summary>
	void OnEnable() {
		if (_damageTextList != null) {
			for (int i = 0; i < _damageTextList.Count; i++) {
				if (_damageTextList[i].obj.gameObject.activeSelf) {
					_damageTextList[i].obj.SetActive(false);
				}
			}
		}
	}

	public void TutorialStart () {
		for (int i = 0; i < arrTutorialHideUI.Length; i++) {
			arrTutorialHideUI[i].SetActive(false);
		}
	}

	public void TurorialEnd () {
		for (int i = 0; i < arrTutorialHideUI.Length; i++) {
			arrTutorialHideUI[i].SetActive(true);
		}
	}

    public void SingleDungeonStart () {
        for (int i = 0; i < arrSingleHideUI.Length; i++) {
            arrSingleHideUI[i].SetActive(false);
        }
    }

    public void SingleDungeonEnd () {
        for (int i = 0; i < arrSingleHideUI.Length; i++) {
            arrSingleHideUI[i].SetActive(true);
        }
        UITimeCounter.instance.CloseCount();
    }
    /// <summary>
    /// Looks up an atlas by name and falls back to the first atlas when none matches.
    /// </summary>
    public UIAtlas GetAtlas(string atlasname) {
        for (int i = 0; i < ArrAtlas.Length; i++)
        {
            if (ArrAtlas[i].name == atlasname)
            {
                return ArrAtlas[i];
            }
        }
        return ArrAtlas[0];
    }

    public void AddDropItem(ItemData data) {
        dropList.Add(data);
    }

    public Dictionary<UIGameMenu.UI_TYPE, bool> UiMenuNewList = new Dictionary<UIGameMenu.UI_TYPE, bool>();
    /// <summary>
    /// Records the "new" state for one menu type. The main Menu button's badge stays on while any
    /// recorded type is true. Example: SKILL true and ACHIEVEMENT false show it; setting SKILL
    /// false then hides it.
    /// </summary>
    public void UIMenuNewInfo(UIGameMenu.UI_TYPE type, bool check, bool effect = true)
    {
        bool findCheck = false;
        if(!UiMenuNewList.TryGetValue(type, out findCheck)) {//값이없으면 추가
            UiMenuNewList.Add(type, check);
        }
        else {//값이 있으면 덮어씌우기
            UiMenuNewList[type] = check;
        }

        foreach(KeyValuePair<UIGameMenu.UI_TYPE, bool> chk in UiMenuNewList) {
            if(chk.Value == true) {//하나라도 true면 
                OnRecvNewInfo("Menu", true, effect);//메뉴버튼에 new 효과 활성화후 종료
                return;
            }
        }
        OnRecvNewInfo("Menu", false, false);//전부 false면 new 효과 비활성화
    }

    /// <summary>
    /// Shows the SKILL badge when some active skill's next level, or some initial skill of the
    /// player's class, can be learned at the player's current level; otherwise it clears the badge.
    /// </summary>
    public void SkillCheck(bool isEffect = false)
    {
        // Returns early only when the manager exists but has no player data.
        if (ObjectManager.instance != null && ObjectManager.instance.playerData == null) {
            return;
        }

        LantaRex.XML_Skill_Table skillTable = TableManager.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
        foreach (KeyValuePair<int, PlayerData.ActiveSkillInfo> kv in ObjectManager.instance.playerData.ActiveSkillList) {
            LantaRex.XML_Skill data = skillTable.skill.Find(s => s.index == kv.Key);

            if (data != null) {
                // An active skill counts when a level-info entry exists for its next level and
                // that entry's required player level is met. Example: at level 3 with level 4
                // needing 30, a level-32 player qualifies.
                if (data.level_info[0].level.Find(s => s.level == (kv.Value.level + 1)) != null) {
                    if (data.level_info[0].level.Find(s => s.level == (kv.Value.level + 1)).cond_player_level_for_learn <= ObjectManager.instance.playerData.objectData.status.level) {
                        UIMenuNewInfo(UIGameMenu.UI_TYPE.SKILL, true, isEffect);//액티브 스킬 배울수 있을때 스킬메뉴로 이동(하드코딩)
                        return;
                    }
                }
            }
        }

        for (int i = 0; i < skillTable.skill.Count; i++) {
            // Skills with _default 4 are initial skills. A learned one is checked like active
            // skills; an unlearned one uses the first level entry's requirement.
            if (skillTable.skill[i]._default == 4) {//이니셜 스킬
                if (skillTable.skill[i].class_type == ObjectManager.instance.playerData.charType.byClass) {//우리 캐릭터 스킬일때
					int tempLevel = 0;
					if (ObjectManager.instance.playerData.PassiveSkillList.TryGetValue(skillTable.skill[i].index, out tempLevel)) {//패시브 배웠을떄
						if (skillTable.skill[i].level_info[0].level.Find(s => s.level == (tempLevel + 1)) != null) {
							if (skillTable.skill[i].level_info[0].level.Find(s => s.level == (tempLevel + 1)).cond_player_level_for_learn <= ObjectManager.instance.playerData.objectData.status.level) {
								UIMenuNewInfo(UIGameMenu.UI_TYPE.SKILL, true, isEffect);//이너셜 배울수 있을때 스킬메뉴로 이동(하드코딩)
								return;
							}
						}
					}
					else { //패시브 안배움 -> 레벨체크로 적용
						if (skillTable.skill[i].level_info[0].level[ 0 ].cond_player_level_for_learn <= ObjectManager.instance.playerData.objectData.status.level) {
							UIMenuNewInfo(UIGameMenu.UI_TYPE.SKILL, true, isEffect);//이너셜 배울수 있을때 스킬메뉴로 이동(하드코딩)
							return;
						}
					}
                }
            }
        }
        UIMenuNewInfo(UIGameMenu.UI_TYPE.SKILL, false, false);
    }

    /// <summary>
    /// Shows the ACHIEVEMENT badge, without an effect, while any main-type achievement is completed
    /// but its reward is not yet taken.
    /// </summary>
    public void AchieveCheck() {
        foreach (KeyValuePair<int, AchievementData> kv in ClientAchievementManager.instance.AchievementList) {
            if (kv.Value.mainType == (int)ACHIEVEMENT_MAIN_TYPE.AMT_MAIN && kv.Value.isComplete == true && kv.Value.isReward == false) {
                UIMenuNewInfo(UIGameMenu.UI_TYPE.ACHIEVEMENT, true, false);//업적 매뉴얼 후 등급 업 할수 있음을 알리기 위해(하드코딩)
                return;
            }
        }
        UIMenuNewInfo(UIGameMenu.UI_TYPE.ACHIEVEMENT, false, false);
    }

	public void BtnEffectFunc_Orgin(GameObject obj)
	{
		if(UIGameMenu.instance != null)
		{
			UIGameMenu.instance.PlayUIEffect("UI_touch", obj);
		}
	}
	public void BtnEffectFunc_Gray(GameObject obj)
	{
		if(UIGameMenu.instance != null)
		{
			UIGameMenu.instance.PlayUIEffect("UI_touch2_Gray", obj);
		}
	}

    /// <summary>
    /// Shows the map-name sprite and restarts its fade tween. With null mapinfo it looks up the
    /// player's current map. When no entry is found it hides the sprite and clears the name.
    /// </summary>
    public void LoadMapLabel(LantaRex.XML_Map mapinfo) {
        if(mapinfo == null) {
            LantaRex.XML_Map_Table table = TableManager.instance.GetTable<XML_Map_Table>() as XML_Map_Table;
            mapinfo = table.smap.Find(s => s.index == ObjectManager.instance.playerData.nMapID);
        }

        if(mapinfo != null) {
            mapLoadSpr.gameObject.SetActive(true);

            // The sprite name is the map's scene field, so the atlas must hold a sprite with that
            // name.
            mapLoadSpr.spriteName = mapinfo.scene;
            mapLoadSpr.MakePixelPerfect();
            mapLoadSpr.GetComponent<TweenAlpha>().enabled = true;
            mapLoadSpr.GetComponent<TweenAlpha>().ResetToBeginning();

            mapName.text = mapinfo.name;
        }
        else {
            mapLoadSpr.gameObject.SetActive(false);
            mapName.text = string.Empty;
        }
    }

    public void Endmapinfo() { 
        mapLoadSpr.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the PvP list only when the player's level is at least value_9 of the "gct_general_1"
    /// constant. Example: value_9 = 20 and level 15 gives warning 10001 with "20".
    /// </summary>
    public void OpenPvp() {
        LantaRex.XML_GameData_Table gd = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        LantaRex.XML_GameData_general_const_value cv = gd.tabledata[0].general_const_value[0].const_value.Find(s => s.const_type == "gct_general_1");
        if (cv.value_9 > ObjectManager.instance.playerObject.status.level) {
            CommonUtil.OpenWarningMsg(10001, cv.value_9.ToString(), false);
            return;
        }
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.PVPLIST);
    }

    /// <summary>
    /// 네이버 카페로 이동
    /// </summary>
    public void OnClickNaverCafe()
    {
		GLink.sharedInstance().setWidgetStartPosition(false, 60);
		GLink.sharedInstance().executeHome();
    }

	/// <summary>
	/// 네이버 카페버튼 이벤트 이동
	/// </summary>
	public UISprite transCafeEventIcon;
	public TweenPosition twPosCafeEvent;
	/// <summary>
	/// Slides the event button between x = -1103 and x = -1230. The icon's current flip decides
	/// which way it moves, so ChangeTransPosIcon must toggle the flip between slides or the same
	/// slide repeats.
	/// </summary>
	public void OnClickCafeEventTransPos()
	{
		// flip 0 안으로 말려있다, flip 1 펼쳐져있다
		if(transCafeEventIcon.flip == UIBasicSprite.Flip.Nothing)
		{
			twPosCafeEvent.from = new Vector3(-1103.0f, -65.0f, 0.0f);
			twPosCafeEvent.to = new Vector3(-1230.0f, -65.0f, 0.0f);
			twPosCafeEvent.enabled = true;
			twPosCafeEvent.ResetToBeginning();
		}
		else
		{
			twPosCafeEvent.to = new Vector3(-1103.0f, -65.0f, 0.0f);
			twPosCafeEvent.from = new Vector3(-1230.0f, -65.0f, 0.0f);
			twPosCafeEvent.enabled = true;
			twPosCafeEvent.ResetToBeginning();
		}
	}
	/// <summary>
	/// Toggles the icon between unflipped and horizontally flipped; this flip state is what
	/// OnClickCafeEventTransPos reads.
	/// </summary>
	public void ChangeTransPosIcon()
	{
		if(transCafeEventIcon.flip == UIBasicSprite.Flip.Nothing)
		{
			transCafeEventIcon.flip = UIBasicSprite.Flip.Horizontally;
		}
		else
		{
			transCafeEventIcon.flip = UIBasicSprite.Flip.Nothing;
		}
	}

    /// <summary>
    /// Shows or hides the pad and the main in-game UI together.
    /// </summary>
    public void showUIActive(bool check) {
		padUI.SetActive(check);
		ingameUI.SetActive(check);
    }

    
	/// <summary>
	/// Spawns the grade-up result under the menu root and hands it the new grade.
	/// </summary>
	public void CreateGradeUp(int currGrade)
	{
		GameObject obj = UnityEngine.Object.Instantiate(ResourceManager.instance.LoadUI("UI/Grade_Up") as GameObject,Vector3.zero, Quaternion.identity) as GameObject;
		obj.transform.parent = UIGameMenu.instance.goMenuRoot.transform;
		CommonUtil.InitTransform( obj.transform );

		obj.GetComponent<UIAchieveGardeUPResult>().currGrade = currGrade;
	}

	/// <summary>
	/// Finds which near-player slot was clicked, reads the name from its second child label and
	/// targets the first nearby player with that name; if two share a name, the first in the list
	/// wins.
	/// </summary>
	public void OnClickNearPlayer (GameObject obj) {
		for(int i = 0; i < arrNearPlayer.Length; ++i) {
			if(arrNearPlayer[i] == obj) { 
				UILabel lb = arrNearPlayer[i].transform.GetChild(1).gameObject.GetComponent<UILabel>(); 
				for(int j = 0; j < nearPlayerList.Count; ++j) {
					if(lb.text.Equals(nearPlayerList[j].szName)) { 
						ObjectManager.instance.playerObject.animator.userSelectTargetData = nearPlayerList[j].objectData;
						break;
					}
				} 
				break;
			}
		}

	}

}
