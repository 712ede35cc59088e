using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Collections;
using LantaRex;
using MiroZa;
using System.Collections.Generic;

public class CharEvents : MonoBehaviour {
    public GameObject optimizeRoot;
    public string[] arrExposed;
    public Material stateChangeMaterial;
    public ParticleSystem stateChangeParticle;
    public int nOID;
    GameObject _parent;
    public LantaRex.XML_Skill currentSkill;
    public GameObject WeaponSocket;
    public GameObject boneObject;
    public Transform fbx;

    bool _isHide = false;
    public bool isHide
    {
        get
        {
            return _isHide;
        }
        set
        {
            if(_isHide != value)
            {
                _isHide = value;
                for(int i = 0; i < rendererList.Count; i++)
                {
                    rendererList[i].enabled = !_isHide;
                }

                ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
                for(int j = 0; j < particles.Length; j++)
                {
                    var emission = particles[j].emission;

                    emission.enabled = !_isHide;
                }
            }
        }
    }

    private class EffectData
    {
        public string path;
        public GameObject rootObj;
        public Vector3 effectOffset;
        public Vector3 effectRotation;
        public float effectSize;
        public bool isSync;
        public float delayTime;
    };

    List<EffectData> delayEffectList = new List<EffectData>();

    public class RimEffectInfo
    {
        public float orgRimPower;
        public Color orgRimColor = Color.black;
        public Material  material;
    };

    public Dictionary<Material, RimEffectInfo> rimEffectList = new Dictionary<Material, RimEffectInfo>();

    public List<Renderer> rendererList = new List<Renderer>();
    public void init()
    {
        rendererList.Clear();

        HashSet<Material> mat = new HashSet<Material>();

        SkinnedMeshRenderer[] smr = GetComponentsInChildren<SkinnedMeshRenderer>();
        if (smr != null && smr.Length > 0)
        {
            foreach(SkinnedMeshRenderer m in smr)
            {
                rendererList.Add(m);

                if (mat.Contains(m.material)) continue;

                if (m.material.HasProperty("_Rim"))
                {
                    mat.Add(m.material);
                }
            }
        }
		
		MeshRenderer[] mr = GetComponentsInChildren<MeshRenderer>();
        if (mr != null && mr.Length > 0)
        {
            foreach (MeshRenderer m in mr)
            {
                rendererList.Add(m);

                if (mat.Contains(m.material)) continue;

                if (m.material.HasProperty("_Rim"))
                {
                    mat.Add(m.material);
                }
            }
        }

        var ator = rimEffectList.GetEnumerator();
        HashSet<Material> removeList = new HashSet<Material>();
        while(ator.MoveNext())
        {
            if (mat.Contains(ator.Current.Key) == false)
            {
                removeList.Add(ator.Current.Key);
            }
        }

        var ator1 = removeList.GetEnumerator();
        while(ator1.MoveNext())
        {
            rimEffectList.Remove(ator1.Current);
        }

        ator1 = mat.GetEnumerator();
        while (ator1.MoveNext())
        {
            if (rimEffectList.ContainsKey(ator1.Current) == false)
            {
                RimEffectInfo info = new RimEffectInfo();
                info.orgRimPower = ator1.Current.GetFloat("_Rim");
                info.orgRimColor = ator1.Current.GetColor("_RimColor");
                info.material = ator1.Current;
                rimEffectList.Add(ator1.Current, info);
            }
        }

    }
	void Awake ()
    {
        init();
	}

    // Use this for initialization
    void Start() {
        if (transform.parent != null)
        {
            _parent = transform.root.gameObject;
        }
    }

    bool isWeaponShow = true;

    // Update is called once per frame
    void Update ()
    {
        if (delayEffectList.Count > 0)
        {
            for (int i = 0; i < delayEffectList.Count; i++)
            {
                delayEffectList[i].delayTime -= Time.deltaTime;
                if (delayEffectList[i].delayTime <= 0.0f)
                {
                    CreateEventEffect(delayEffectList[i].path, delayEffectList[i].isSync, delayEffectList[i].effectSize, delayEffectList[i].rootObj, delayEffectList[i].effectOffset, delayEffectList[i].effectRotation);
                    delayEffectList.Remove(delayEffectList[i]);
                    break;
                }
            }
        }
	}

    public void RunSound(int soundNum)
    {
        if (Application.isPlaying && SoundManager.instance != null)
        {
            SoundManager.instance.RunSound(soundNum, gameObject.transform.position);
        }
    }

    public void RunEffect(string json)
    {
        if (isHide) return;

        if (Application.isPlaying)
        {
            GameObject obj = RunEventEffect(json);
            if (obj != null)
            {
                AutoDestroy ad = obj.GetComponent<AutoDestroy>();
                if (ad != null)
                {
                    ad.enabled = true;
                }

                MoveTargetObject target = obj.GetComponentInChildren<MoveTargetObject>();
                if (target != null)
                {
                    ObjectData charData = ObjectManager.instance.GetObject(nOID);
                    if (charData != null)
                    {
                        if (charData.ownerID != 0)
                            target.obj = ObjectManager.instance.GetObject(charData.ownerID);
                        else
                            target.obj = charData;
                    }
                    else
                    {
                        GuardianAI gu = gameObject.GetComponentInParent<GuardianAI>();
                        if (gu != null)
                        {
                            PlayerData player = ObjectManager.instance.GetPlayer(gu.ownerPID);
                            if (player != null)
                            {
                                target.obj = player.objectData;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (transform.parent == null)
            {
                if (gameObject.GetComponent<MecanimEventData>() != null)
                {
                    gameObject.GetComponent<MecanimEventData>().RunEventEffect(json);
                }
            }
            else
            {
                if (transform.parent.gameObject.GetComponent<MecanimEventData>() != null)
                {
                    transform.parent.gameObject.GetComponent<MecanimEventData>().RunEventEffect(json);
                }
            }
        }
    }

    public GameObject LoadEffect(string json)
    {
        return RunEventEffect(json);
    }

    public GameObject RunEventEffect(string json)
    {
        VelveVio.Effect.effetParameter obj = LitJson.JsonMapper.ToObject<VelveVio.Effect.effetParameter>(json);

        GameObject rootObj = null;
        Vector3 effectOffset = Vector3.zero;
        Vector3 effectRotation = Vector3.zero;
        float effectSize = 1.0f;
        bool isSync = false;
        float delayTime = 0.0f;

        if (obj.rootName != string.Empty)
        {
            Transform findObj = CommonUtil.FindChild(transform, obj.rootName);
            if (findObj != null)
            {
                rootObj = findObj.gameObject;
            }
        }
        if (obj.offsetX != null && obj.offsetX != string.Empty)
        {
            effectOffset.x = float.Parse(obj.offsetX);
        }
        if (obj.offsetY != null && obj.offsetY != string.Empty)
        {
            effectOffset.y = float.Parse(obj.offsetY);
        }
        if (obj.offsetZ != null && obj.offsetZ != string.Empty)
        {
            effectOffset.z = float.Parse(obj.offsetZ);
        }
        if (obj.rotationX != null && obj.rotationX != string.Empty)
        {
            effectRotation.x = float.Parse(obj.rotationX);
        }
        if (obj.rotationY != null && obj.rotationY != string.Empty)
        {
            effectRotation.y = float.Parse(obj.rotationY);
        }
        if (obj.rotationZ != null && obj.rotationZ != string.Empty)
        {
            effectRotation.z = float.Parse(obj.rotationZ);
        }
        if (obj.size != null && obj.size != string.Empty)
            effectSize = float.Parse(obj.size);
        if (obj.isSync != null && obj.isSync != string.Empty)
        {
            isSync = bool.Parse(obj.isSync);
        }

        if (obj.sourceName != string.Empty)
        {
            if (obj.delayTime != null && obj.delayTime != string.Empty)
                delayTime = float.Parse(obj.delayTime);
            if (delayTime == 0.0f)
            {
                return CreateEventEffect(obj.sourceName, isSync, effectSize, rootObj, effectOffset, effectRotation);
            }
            else
            {
                EffectData data = new EffectData();
                data.path = obj.sourceName;
                data.isSync = isSync;
                data.effectSize = effectSize;
                data.rootObj = rootObj;
                data.effectOffset = effectOffset;
                data.effectRotation = effectRotation;
                data.delayTime = delayTime;
                delayEffectList.Add(data);
                return null;
            }
        }
        return null;
    }

    public GameObject CreateEventEffect(string path, bool isSync, float effectSize, GameObject rootObj, Vector3 effectOffset, Vector3 effectRotation)
    {
        Vector3 effectTargetOffset = effectOffset;

        GameObject effect = MonoSingleton<EffectPool>.instance.LoadEffect(path, null);
        if (effect == null)
        {
            return null;
        }

        EffectType type = effect.GetComponent<EffectType>();
        if (type != null && type.effectType == EffectType.E_TYPE.E_TARGET)
        {
            CharAnimator animator = gameObject.GetComponentInParent<CharAnimator>();
            if (animator._targetData != null)
            {
                effectTargetOffset = transform.InverseTransformPoint(animator._targetData.gameObject.transform.position);
            }
        }

        effect.transform.parent = null;
        if (rootObj)
        {
            effect.transform.parent = rootObj.transform;
            effect.transform.localPosition = effectTargetOffset;
            effect.transform.localRotation = Quaternion.Euler(effectRotation);
            effect.transform.localScale = new Vector3(effectSize, effectSize, effectSize);
        }
        else
        {
            //캐릭터의 최상위 객체 Child로 처리 ( 일단 화면에 출력하기 하지만 중요한 처리는 상위에서 하도록 )
            effect.transform.parent = transform;
            effect.transform.localPosition = effectTargetOffset;
            effect.transform.localRotation = Quaternion.Euler(effectRotation);
            effect.transform.localScale = new Vector3(effectSize, effectSize, effectSize);
            effect.transform.parent = null;
        }

        effect.SetActive(false);
        effect.SetActive(true);

        if (Application.isPlaying == false)
        {
            ParticlePlay pp = effect.GetComponent<ParticlePlay>();
            if (pp == null)
            {
                pp = effect.AddComponent<ParticlePlay>();
            }

            if (isSync)
                pp.speed = gameObject.GetComponent<Animator>().speed;
        }

        if (effectSize == 0.0f) effectSize = 1.0f;

        Animator[] ators = effect.GetComponentsInChildren<Animator>();
        for (int i = 0; i < ators.Length; i++)
        {
            ators[i].enabled = false;
            ators[i].enabled = true;
            ators[i].Update(0);
        }

        var particles = effect.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            particle.Simulate(0.0f, false, true);
            particle.Play();
            var main = particle.main;
            main.scalingMode = ParticleSystemScalingMode.Hierarchy;
        }

        LineRenderer chainLine = effect.GetComponent<LineRenderer>();
        if (chainLine)
        {
            Transform startMagic = CommonUtil.FindChild(gameObject.transform, "magic");
            Vector3 startPos = startMagic.transform.position;
            CharAnimator animator = gameObject.GetComponentInParent<CharAnimator>();
            chainLine.positionCount = animator.objData.targetID.Count * 3 + 1;

            Vector3[] listChain = new Vector3[animator.objData.targetID.Count * 3 + 1];
            listChain[0] = startPos;

            ChainEffectPlay play = effect.AddComponent<ChainEffectPlay>();
            play.startObj = startMagic;
            for (int i = 0; i < animator.objData.targetID.Count; i++)
            {
                ObjectData charData = ObjectManager.instance.GetObject(animator.objData.targetID[i]);
                if (charData != null)
                {
                    Vector3 viewPos = charData.gameObject.transform.localPosition;
                    viewPos.y += 1.0f;

                    Vector3 pos1 = Vector3.zero;
                    pos1.x = startPos.x + (viewPos.x - startPos.x) * 0.33f;
                    float moveSize = UnityEngine.Random.Range(0.5f, 1.0f);
                    pos1.y = viewPos.y + moveSize;
                    pos1.z = startPos.z + (viewPos.z - startPos.z) * 0.33f;
                    listChain[i * 3 + 1] = pos1;

                    Vector3 pos2 = Vector3.zero;
                    pos2.x = startPos.x + (viewPos.x - startPos.x) * 0.66f;
                    pos2.y = viewPos.y - UnityEngine.Random.Range(0.5f, 1.0f);
                    pos2.z = startPos.z + (viewPos.z - startPos.z) * 0.66f;
                    listChain[i * 3 + 2] = pos2;

                    listChain[(i + 1) * 3] = viewPos;
                }
            }

            chainLine.SetPositions(listChain);

            if (animator.objData.targetID.Count == 0)
            {
                Destroy(effect);
            }
        }

        return effect;
    }

    public GameObject CreateEffectObj(string path, bool isRandomRotation, Transform root = null, float angle = 0.0f)
    {
        GameObject effect = MonoSingleton<EffectPool>.instance.LoadEffect(path, root);
        if (effect != null)
        {
            if (isRandomRotation)
            {
                float roll = UnityEngine.Random.Range(-2.0f, 2.0f);
                float pitch = UnityEngine.Random.Range(-5.0f, 5.0f);
                float yaw = UnityEngine.Random.Range(-2.0f, 2.0f);
                Vector3 euler = new Vector3(roll, pitch + angle + yaw);
                Quaternion rot = Quaternion.Euler(euler);
                if (root != null)
                {
                    effect.transform.parent = root;
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.rotation = rot;
                }
                else
                {
                    effect.transform.position = gameObject.transform.position;
                    effect.transform.rotation = rot;
                }
            }
            else
            {
                if (root != null)
                {
                    effect.transform.parent = root;
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.localRotation = Quaternion.identity;
                }
                else
                {
                    effect.transform.position = gameObject.transform.position;
                    effect.transform.rotation = gameObject.transform.rotation;
                }
            }
            effect.transform.localScale = Vector3.one;
            effect.SetActive(true);
        }
        return effect;
    }

    GameObject _hitRangeObj;

    public void ShowAttackRange(int skillNum)
    { 
        ShowAttackRange(skillNum, null);
    }

    public void ShowAttackRange(int skillNum, Transform target)
    {
        if (Application.isPlaying == false) return;

        XML_Skill_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
        XML_Skill skill = skillTable.skill.Find(s => s.index == skillNum);
        if (skill == null)
            return;
        if (skill.level_info.Count == 0)
            return;

        if (skill.level_info[0].level[0].sk_effect.Count == 0)
            return;

        string effectPath;
        bool isPlayer = true;
        ObjectData obj = ObjectManager.instance.GetObject(nOID);
        if(obj != null && obj.nPID == 0)
        {
            isPlayer = false;
        }
        if (skill.level_info[0].level[0].sk_effect[0].se_damage.Count == 0)
            return;
        switch (skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].skill_effect_target_type)
        {
            case E_SKILL_EFFECT_TARGET_TYPE.sett_target_coordinate_circle:
                if(isPlayer)
                {
                    effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/range_eff_circle_decal_P.prefab";
                }
                else
                {
                    effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/range_eff_circle_decal_N.prefab";
                }
                _hitRangeObj = MonoSingleton<EffectPool>.instance.LoadEffect(effectPath, null);
                _hitRangeObj.SetActive(true);
                _hitRangeObj.transform.parent = null;
                _hitRangeObj.transform.position = obj.animator.targetPos + new Vector3(0, 0.05f, 0);
		        _hitRangeObj.transform.localRotation = Quaternion.identity;
                float coordCircleRad = skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].radius;
                coordCircleRad *= 0.1f;

			    if (_hitRangeObj.GetComponentInChildren<Projector>() != null)
                {
				    _hitRangeObj.GetComponentInChildren<Projector>().orthographicSize = coordCircleRad;
			    }

		        _hitRangeObj.transform.localScale =  Vector3.one;
                break;

            case E_SKILL_EFFECT_TARGET_TYPE.sett_self_circle:
                if(isPlayer)
                {
                    effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/range_eff_circle_decal_P.prefab";
                }
                else
                {
                    effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/range_eff_circle_decal_N.prefab";
                }
                _hitRangeObj = MonoSingleton<EffectPool>.instance.LoadEffect(effectPath, null);
                _hitRangeObj.SetActive(true);
                _hitRangeObj.transform.parent = gameObject.transform.parent;
                _hitRangeObj.transform.localPosition = new Vector3(0, 0.05f, 0);
		        _hitRangeObj.transform.localRotation = Quaternion.identity;
                float circleRad = skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].radius;
                circleRad *= 0.1f;
			
			    if( _hitRangeObj.GetComponentInChildren<Projector>() != null)
                {
				    _hitRangeObj.GetComponentInChildren<Projector>().orthographicSize = circleRad;
			    }

		        _hitRangeObj.transform.localScale =  Vector3.one;
                _hitRangeObj.transform.parent = null;
                _hitRangeObj.transform.position = _hitRangeObj.transform.position + gameObject.transform.forward * skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].offset * 0.1f;
                break;

            case E_SKILL_EFFECT_TARGET_TYPE.sett_target_circle:
                if(isPlayer)
                {
                    effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/range_eff_circle_decal_P.prefab";
                }
                else
                {
                    effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/range_eff_circle_decal_N.prefab";
                }
                _hitRangeObj = MonoSingleton<EffectPool>.instance.LoadEffect(effectPath, null);
                _hitRangeObj.SetActive(true);
                _hitRangeObj.transform.parent = target;
                _hitRangeObj.transform.localPosition = new Vector3(0, 0.05f, skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].offset * 0.1f);
		        _hitRangeObj.transform.localRotation = Quaternion.identity;
                float circleRad1 = skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].radius;
                circleRad1 *= 0.1f;
			
			    if (_hitRangeObj.GetComponentInChildren<Projector>() != null)
                {
				    _hitRangeObj.GetComponentInChildren<Projector>().orthographicSize = circleRad1;
			    }

		        _hitRangeObj.transform.localScale = Vector3.one;
                _hitRangeObj.transform.parent = null;
                break;

            case E_SKILL_EFFECT_TARGET_TYPE.sett_self_sector_to_target:
                if(isPlayer)
                {
                    effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/range_eff_sector_decal_P.prefab";
                }
                else
                {
                    effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/range_eff_sector_decal_N.prefab";
                }
                _hitRangeObj = MonoSingleton<EffectPool>.instance.LoadEffect(effectPath, null);
                _hitRangeObj.SetActive(true);
                _hitRangeObj.transform.parent = gameObject.transform.parent;
                _hitRangeObj.transform.localPosition = new Vector3(0, 0.05f, 0);
		        if (skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].angle > 0)
                {
			        _hitRangeObj.transform.localRotation = Quaternion.identity;
		        }
                else
                {
			        _hitRangeObj.transform.localRotation = Quaternion.Euler(0,180,0);
		        }
                float sectorRad = skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].radius;
                sectorRad *= 0.1f;
			
			    if (_hitRangeObj.GetComponentInChildren<Projector>() != null)
                {
				    _hitRangeObj.GetComponentInChildren<Projector>().orthographicSize = sectorRad;
			    }

		        _hitRangeObj.transform.localScale =  Vector3.one;
                _hitRangeObj.transform.parent = null;
                break;

            case E_SKILL_EFFECT_TARGET_TYPE.sett_self_rectangle_to_target:
                if(isPlayer)
                {
                    effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/range_eff_rectangle_decal_P.prefab";
                }
                else
                {
                    effectPath = "Assets/Design/Fx/Prefabs/Scene_Fx/range_eff_rectangle_decal_N.prefab";
                }
                _hitRangeObj = MonoSingleton<EffectPool>.instance.LoadEffect(effectPath, null);
                _hitRangeObj.SetActive(true);
                _hitRangeObj.transform.parent = gameObject.transform.parent;
                float length = skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].length;
                length *= 0.1f;

                _hitRangeObj.transform.localPosition = new Vector3(0, 0.05f, 0);
		        _hitRangeObj.transform.localRotation = Quaternion.identity;
			    if (_hitRangeObj.GetComponentInChildren<Projector>() != null)
                {
				    _hitRangeObj.GetComponentInChildren<Projector>().aspectRatio 
                        = (float)skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].width 
                            / (float)skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].length;
				    _hitRangeObj.GetComponentInChildren<Projector>().orthographicSize = length * 0.5f;
			    }

		        _hitRangeObj.transform.localScale = Vector3.one;
                _hitRangeObj.transform.parent = null;
                _hitRangeObj.transform.position = _hitRangeObj.transform.position + gameObject.transform.forward * skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0].offset * 0.1f;
                break;

        }
    }

    public void CheckHit(int skillNum)
    {
        if (Application.isPlaying && ObjectManager.instance != null && ObjectManager.instance.GetCurrentPlayer() == _parent)
        {
            ObjectData obj = ObjectManager.instance.GetObject(nOID);
            obj.isCheckHit = true;
            if (WorldManager.instance == null)
            {
                Network_Send.Instance.C2G_Sp_Execute_Packet(skillNum);
            }
        }
    }

    List<ObjectData> getSkillTarget(ObjectData obj, XML_Skill_Effect sk_effect, int SkillNum)
    {
        List<ObjectData> list = new List<ObjectData>();
        if (sk_effect.skill_target_info.Count == 0)
            return list;
        int loop = 0;
        float radius = 0.0f;
        float angle = 0.0f;
        float width = 0.0f;
        float length = 0.0f;
        float offset_x = 0.0f;

        bool center = true;
        bool isSelf = true;
        bool isSingle = false;
        bool isCoordObj = false;

        E_SKILL_TARGET_CLASS target_class = E_SKILL_TARGET_CLASS.stc_enemy;
        var targetObj = ObjectManager.instance.GetObject(obj.ownerID);
        if (targetObj == null)
        {
            targetObj = obj;
        }

        ObjectData partyObj = null;

        XML_Skill_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>();
        XML_Skill skill = skillTable.skill.Find(s => s.index == SkillNum);
        XML_Skill_Effect_Area target_info = null;
        //패시브, 버프 등은 타겟정보에 설정되어 있음.
        {
            for (loop = 0; loop < sk_effect.skill_target_info.Count; loop++)
            {
                target_info = sk_effect.skill_target_info[loop];
                switch (target_info.skill_effect_target_type)
                {
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_self:
                        list.Add(targetObj);
                        continue;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_target:
                        if (targetObj.animator._targetData != null)
                        {
							if (targetObj.isMonster || targetObj.nPID == 0)
							{
								list.Add(targetObj.animator._targetData);
							}
							else
							{
                            	//랜덤 캐릭터가 같은 Client ID를 가지는 경우를 방어하기 위함. COMP_PLAYER
                            	if (targetObj.animator._targetData.isNetworkObject == false)
                            	{
                                	list.Add(targetObj.animator._targetData);
                            	}
							}
                        }
                        continue;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_self_circle:
                        radius = target_info.radius;
                        radius *= 0.1f;
                        offset_x = target_info.offset * 0.1f;
                        center = true;
                        target_class = target_info.skill_target_class;
                        break;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_self_rectangle_to_target:
                        width = target_info.width * 0.1f;
                        length = target_info.length * 0.1f;
                        offset_x = target_info.offset * 0.1f;
                        center = false;
                        target_class = target_info.skill_target_class;
                        break;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_self_sector_to_target:
                        radius = target_info.radius * 0.1f;
                        angle = target_info.angle;
                        center = true;
                        target_class = target_info.skill_target_class;
                        break;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_target_circle:
                        radius = target_info.radius * 0.1f;
                        target_class = target_info.skill_target_class;
                        center = true;
                        isSingle = true;
                        break;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_target_coordinate_circle:
                        radius = target_info.radius * 0.1f;
                        target_class = target_info.skill_target_class;
                        center = true;
                        isCoordObj = true;
                        break;
                }
                List<ObjectData> objList = null;

                if (target_class == E_SKILL_TARGET_CLASS.stc_enemy)
                    objList = ObjectManager.instance.GetObjects_Enemy(targetObj.nOID);
                else if (target_class == E_SKILL_TARGET_CLASS.stc_party)
                {
                    objList = new List<ObjectData>();
                    objList.Add(targetObj);
                    if (targetObj.playerData != null && targetObj.playerData.List_PartyMembers != null)
                    {
                        for (int i = 0; i < targetObj.playerData.List_PartyMembers.Count; i++)
                        {
                            partyObj = ObjectManager.instance.GetObject(targetObj.playerData.List_PartyMembers[i].Member_OID);
                            if (partyObj != null && objList.Contains(partyObj) == false)
                            {
                                objList.Add(partyObj);
                            }
                        }
                    }

                }
                else if (target_class == E_SKILL_TARGET_CLASS.stc_our)
                    objList = ObjectManager.instance.GetObjects_Our(targetObj.nOID);

                if (objList != null)
                {
                    if (targetObj.animator._targetData != null && objList.Contains(targetObj.animator._targetData) && list.Contains(targetObj.animator._targetData) == false)
                    {
                        if (isCoordObj)
                        {
                            if (ObjectManager.instance.IsIntersectsObject(obj, targetObj.animator._targetData, width, length, radius, angle, center, isSelf, offset_x, true))
                            {
                                list.Add(targetObj.animator._targetData);
                            }
                        }
                        else if (isSingle)
                        {
                            if (targetObj.animator._targetData != null)
                            {
                                list.Add(targetObj.animator._targetData);
                            }
                        }
                        else
                        {
                            if (ObjectManager.instance.IsIntersectsObject(obj, targetObj.animator._targetData, width, length, radius, angle, center, isSelf, offset_x, false))
                            {
                                list.Add(targetObj.animator._targetData);
                            }
                        }
                        objList.Remove(targetObj.animator._targetData);
                    }

                    int increase_target_count = 0;
                    if (obj.playerData != null)
                    {
                        increase_target_count = obj.playerData.target_count_inc;
                    }

                    for (int i = 0; i < objList.Count; i++)
                    {
                        if (list.Count >= skill.max_target_count + increase_target_count)
                            break;

                        if (list.Contains(objList[i]))
                            continue;


                        if (isCoordObj)
                        {
                            if (ObjectManager.instance.IsIntersectsObject(obj, objList[i], width, length, radius, angle, center, isSelf, offset_x, true))
                            {
                                list.Add(objList[i]);
                            }
                        }
                        else if (isSingle)
                        {
                            if (obj.animator._targetData != null && ObjectManager.instance.IsIntersectsObject(obj.animator._targetData, objList[i], width, length, radius, angle, center, isSelf, offset_x, false))
                            {
                                list.Add(objList[i]);
                            }
                        }
                        else
                        {
                            if (ObjectManager.instance.IsIntersectsObject(obj, objList[i], width, length, radius, angle, center, isSelf, offset_x, false))
                            {
                                list.Add(objList[i]);
                            }
                        }
                    }
                }
            }
        }

        return list;
    }

    List<ObjectData> getSkillTarget(ObjectData obj, XML_Skill skill)
    {
        List<ObjectData> list = new List<ObjectData>();
        int loop = 0;
        float radius = 0.0f;
        float angle = 0.0f;
        float width = 0.0f;
        float length = 0.0f;
        float offset_x = 0.0f;

        bool center = true;
        bool isSelf = true;
        bool isSingle = false;

        XML_Skill_Effect_Area target_info = null;

        int skill_level = 0;

        if (obj.playerData != null)
        {
            skill_level = obj.playerData.GetSkillLevel(skill.index) - 1;
            if (skill_level < 0)
                skill_level = 0;
        }
        if (skill.level_info[0].level[skill_level].sk_effect[0].se_summon_damage.Count != 0)
        {
            radius = 0.1f;
            angle = 360f;
        }
        else
        {
            if (skill.level_info[0].level[skill_level].sk_effect[0].se_damage.Count == 0)
                return list;

            for (loop = 0; loop < skill.level_info[0].level[skill_level].sk_effect[0].se_damage[0].skill_target_info.Count; loop++)
            {
                target_info = skill.level_info[0].level[skill_level].sk_effect[0].se_damage[0].skill_target_info[loop];
                switch (target_info.skill_effect_target_type)
                {
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_self:
                        return list;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_self_circle:
                        radius = target_info.radius;
                        radius *= 0.1f;
                        offset_x = target_info.offset * 0.1f;
                        center = true;
                        isSelf = true;
                        break;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_self_rectangle_to_target:
                        width = target_info.width * 0.1f;
                        length = target_info.length * 0.1f;
                        offset_x = target_info.offset * 0.1f;
                        isSelf = true;
                        center = false;
                        break;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_self_sector_to_target:
                        radius = target_info.radius * 0.1f;
                        angle = target_info.angle;
                        center = true;
                        isSelf = true;
                        break;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_target:
                        isSingle = true;
                        break;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_target_circle:
                        radius = target_info.radius * 0.1f;
                        isSelf = false;
                        center = true;
                        break;
                    case E_SKILL_EFFECT_TARGET_TYPE.sett_target_coordinate_circle:
                        radius = target_info.radius * 0.1f;
                        center = true;
                        isSelf = false;
                        break;
                }

            }
        }

        if (isSingle == false)
        {
            List<ObjectData> objList = ObjectManager.instance.GetObjects(obj.nOID, float.MaxValue);
            if (objList != null)
            {
                if (isSelf)
                {
                    for (int i = 0; i < objList.Count; i++)
                    {
                        if (ObjectManager.instance.IsIntersectsObject(obj, objList[i], width, length, radius, angle, center, isSelf, offset_x, false))
                        {
                            list.Add(objList[i]);
                        }
                    }
                }
                else
                {
                    if (obj.animator._targetData == null)
                    {
                        obj.animator._targetData = ObjectManager.instance.GetNearObject(obj.nOID, 10f, 0);
                    }

                    int increase_target_count = 0;
                    if (obj.playerData != null)
                    {
                        increase_target_count = obj.playerData.target_count_inc;
                    }

                    if (obj.animator._targetData != null)
                    {
                        for (int i = 0; i < objList.Count; i++)
                        {
                            if (list.Count >= skill.max_target_count + increase_target_count)
                                break;

                            if (ObjectManager.instance.IsIntersectsObject(obj.animator._targetData, objList[i], width, length, radius, angle, center, true, 0, false))
                            {
                                list.Add(objList[i]);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (obj.animator._targetData != null)
            {
                list.Add(obj.animator._targetData);
            }
            else
            {
                obj.animator._targetData = ObjectManager.instance.GetNearObject(obj.nOID, skill.attack_distance, 0);
                if (obj.animator._targetData != null)
                {
                    list.Add(obj.animator._targetData);
                }
            }
        }

        return list;
    }

    void SetDamage(ObjectData obj, ObjectData target, XML_Skill skill)
    {
        int outDmg = 0;
        if (ObjectManager.instance.GetDamage(obj, target, ref outDmg) > 0)
        {
            if (obj.nPID == ObjectManager.instance.playerUID)
            {
            }
            else
            {
                if(outDmg > 0)
                    outDmg /= 10;
            }

            ObjectData.DamageInfo damage = new ObjectData.DamageInfo();
            damage.attacker = this.nOID;
            damage.damage = outDmg;
            damage.target = target.nOID;
            damage.skill = skill;

            target.Damage(damage);

            //로컬로 처리
            target.status.cur_hp -= outDmg;
            if (target.status.cur_hp <= 0)
            {
                target.status.cur_hp = 0;
                target.GState |= (int)CGS.CGSF_DEAD; // 주인공이 hit시킨 Obejct가 Dead인 경우
                //죽으면 자동으로 주은 다음 플레이어가 Get한다. 본인 Get은 주인공에 의해서만 가능
                //Get을 하는 것은 바닥으로 Drop 되었을때만 한다.
                if (obj.nPID == ObjectManager.instance.playerUID)
                {
                    ObjectManager.instance.CreateItemCoin(obj.nOID, target.gameObject.transform.position);
                }

                if (SingleGameManager.instance != null)
                {
                    SingleGameManager.instance.SingleModeDeadObject(target.gameObject);
                }
            }
        }
    }

    public void ApplySkillEffect(ObjectData data, XML_Skill_Effect skEffct, int skillNum, int skillLevel, SKILL_EFFECT type)
    {
        if (skEffct != null)
        {
            List<ObjectData> list = getSkillTarget(data, skEffct, skillNum);

            if (list != null && list.Count > 0)
            {
                Dictionary<int, CharAnimator.SkillEffectInfo> info_list = new Dictionary<int, CharAnimator.SkillEffectInfo>();
                int damage = 0;
                int ret = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    if (type == SKILL_EFFECT.SE_BUFF)
                    {
						CharAnimator.SkillEffectInfo info = new CharAnimator.SkillEffectInfo();
						info.target = list[i].nOID;
						info.damageFlag = 0;
						info.damage = 0;
						info.realDamage = 0;
						info.HP_target = 0;
						info.Absorb_HP = 0;
						info.Absorb_MP = 0;
						info.ReflectionDamage = 0;
                        info.buff_index = skEffct.buff_index;
                        info.buff_level = (byte)skillLevel;
                        info.buff_time = skEffct.buff_time;
                        info.skEffct = skEffct;
						info_list.Add(list[i].nOID, info);
                    }
                    else if (type == SKILL_EFFECT.SE_DAMAGE)
                    {
						ObjectData attacker = ObjectManager.instance.GetObject(data.ownerID);
						if (attacker == null)
						{
							attacker = data;
						}
						ret = ObjectManager.instance.GetDamage(attacker, list[i], ref damage, skillNum, skillLevel);
						if (ret > 0 && damage > 0)
						{
                            bool isDoubleDamage = false;
                            if(attacker.playerData != null && attacker.playerData.double_dmg_prob > 0)
                            {
                                if(UnityEngine.Random.Range(0, 10000) < attacker.playerData.double_dmg_prob)
                                {
                                    isDoubleDamage = true;
                                    damage *= 2;
                                }
                            }
                            //attacker의 player : 적이라면? offline모드, 상대편은 적용되지 않는다.
							CharAnimator.SkillEffectInfo info = new CharAnimator.SkillEffectInfo();
							info.target = list[i].nOID;
							info.damageFlag = 0;
							info.damage = damage;
							info.realDamage = damage;
							info.HP_target = 0;
							info.Absorb_HP = (int)((float)damage * attacker.status.hp_absorb * 0.0001f);
							info.Absorb_MP = (int)((float)damage * attacker.status.mp_absorb * 0.0001f);
							info.ReflectionDamage = 0;

							if(list[i].status.reflection_damage_per > 0)
							{
								info.ReflectionDamage = (int)((float)damage * (float) list[i].status.reflection_damage_per / 10000f);
							}

							if (ret == 2)
							{
								info.damageFlag = (int)DAMAGE_FLAG.DF_CRITICAL;
								if (attacker.playerData != null && attacker.playerData.mp_absorb_by_critical > 0)
								{
									info.Absorb_MP = info.Absorb_MP + (damage * attacker.playerData.mp_absorb_by_critical / 10000);
								}
							}

                            if(isDoubleDamage)
                            {
                                info.damageFlag += (int)DAMAGE_FLAG.DF_INBINCIBILITY;
                            }

                            info_list.Add(list[i].nOID, info);
						}
						else
						{
							CharAnimator.SkillEffectInfo info = new CharAnimator.SkillEffectInfo();
							info.target = list[i].nOID;
							info.damageFlag = (int)DAMAGE_FLAG.DF_MISS;
							info.damage = 0;
							info.realDamage = 0;
							info.HP_target = 0;
							info.Absorb_HP = 0;
							info.Absorb_MP = 0;
                            info.ReflectionDamage = 0;
                            info_list.Add(list[i].nOID, info);
						}
                    }
                    else if (type == SKILL_EFFECT.SE_STUN)
                    {
						ObjectData attacker = ObjectManager.instance.GetObject(data.ownerID);
						if (attacker == null)
						{
							attacker = data;
						}

						CharAnimator.SkillEffectInfo info = new CharAnimator.SkillEffectInfo();
						info.target = list[i].nOID;
						info.damageFlag = 0;
						info.damage = 0;
						info.realDamage = 0;
						info.HP_target = 0;
						info.Absorb_HP = 0;
						info.Absorb_MP = 0;
						info.ReflectionDamage = 0;

                        if(UnityEngine.Random.Range(0.0f, 100.0f) > skEffct.stun_prob)
                        {
                            info.stunTime = 0;
                        }
                        else
                        {
                            info.stunTime = skEffct.stun_time;
                        }

                        info_list.Add(list[i].nOID, info);
                    }
                }
                if (data != null && data.animator != null)
                {
				    data.animator.skillEffect.AddSkillEffect(skillNum, 0, nOID, list[0].nOID, (byte)type, info_list, true);
                }
            }
        }
    }

    /// <summary>
    /// Single Mode에서 애니메이션 Hit 프레임에서 스킬 데미지 계산
    /// </summary>
    /// <param name="skillNum"></param>
    public void RunHitSingleMode(int skillNum)
    {
        if (ObjectManager.instance == null || ObjectManager.instance.playerData == null)
        {
            return;
        }
        if (ObjectManager.instance.playerData.objectData == null)
        {
            return;
        }

        XML_Skill_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
        XML_Skill skill = skillTable.skill.Find(s => s.index == skillNum);
        if (skill == null)
        {
            Debug.Log("Find Not Skill===" + skillNum);
            return;
        }

        ObjectData obj = ObjectManager.instance.GetObject(nOID);
        if (obj != null)
        {
            if (obj.gameObject != null)
            {
                if ((obj.GState & (int)CGS.CGSF_DEAD) > 0)
                    return;

                int skill_level = 1;
                if (ObjectManager.instance.isSingleMode == true)
                {
                    skill_level = ObjectManager.instance.hitCheckSkillLevel;
                }
                else
                {
					if (obj.playerData != null)
					{
						skill_level = obj.playerData.GetSkillLevel(skill.index);
						if (skill_level < 1)
							skill_level = 1;
					}
					else
					{
						skill_level = 1;
					}
                }

                XML_Level_Info level_info = skill.getLevelInfo(skill_level);
                if (level_info == null)
                {
                    Debug.Log("Find Not Skill Level =" + skillNum + ":" + skill_level);
                    return;
                }
                if (level_info.sk_effect.Count == 0)
                {
                    Debug.Log("Find Not Skill Level Effect =" + skillNum + ":" + skill_level);
                    return;
                }

                XML_Skill_Effect effect = null;
                if (Network_Send.Instance.singleMode || ObjectManager.instance.isSingleMode == true)
                {
                    //Summon 오브젝트는 level_info.sk_effect[0] 하나로 되어 있다.
                    if (level_info.sk_effect[0].se_summon_object.Count > 0)
                    {
                        effect = level_info.sk_effect[0].se_summon_object[0];
                        ObjectManager.instance.CreateSummonNPC(effect, obj);
                        return;
                    }

                    if (level_info.sk_effect[0].se_buff.Count > 0)
                    {
                        effect = level_info.sk_effect[0].se_buff[0];
                        ApplySkillEffect(obj, effect, skillNum, skill_level, SKILL_EFFECT.SE_BUFF);
                    }
                    if (level_info.sk_effect[0].se_buff_party_object_healing.Count > 0)
                    {
                        effect = level_info.sk_effect[0].se_buff_party_object_healing[0];
                        ApplySkillEffect(obj, effect, skillNum, skill_level, SKILL_EFFECT.SE_BUFF);
                    }
                    if (level_info.sk_effect[0].se_buff_party_object.Count > 0)
                    {
                        effect = level_info.sk_effect[0].se_buff_party_object[0];
                        ApplySkillEffect(obj, effect, skillNum, skill_level, SKILL_EFFECT.SE_BUFF);
                    }
                }

                if (level_info.sk_effect[0].se_debuff.Count > 0)
                {
                    effect = level_info.sk_effect[0].se_debuff[0];
                    ApplySkillEffect(obj, effect, skillNum, skill_level, SKILL_EFFECT.SE_BUFF);
                }
                

                if (level_info.sk_effect[0].se_damage.Count > 0)
                {
                    effect = level_info.sk_effect[0].se_damage[0];
                    ApplySkillEffect(obj, effect, skillNum, skill_level, SKILL_EFFECT.SE_DAMAGE);
                }
                if (level_info.sk_effect[0].se_damage_object.Count > 0)
                {
                    effect = level_info.sk_effect[0].se_damage_object[0];
                    ApplySkillEffect(obj, effect, skillNum, skill_level, SKILL_EFFECT.SE_DAMAGE);
                }
                if (level_info.sk_effect[0].se_stun.Count > 0)
                {
                    effect = level_info.sk_effect[0].se_stun[0];
                    ApplySkillEffect(obj, effect, skillNum, skill_level, SKILL_EFFECT.SE_STUN);
                }
            }
        }
    }

    public void RunHit(int skillNum)
    {
        if (ObjectManager.instance == null || ObjectManager.instance.playerData == null)
        {
            return;
        }
        if (ObjectManager.instance.playerData.objectData == null)
        {
            return;
        }
        XML_Skill_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
        XML_Skill skill = skillTable.skill.Find(s => s.index == skillNum);

        ObjectData obj = ObjectManager.instance.GetObject(nOID);
        if (obj != null)
        {
            if (obj.gameObject != null)
            {
                if ((obj.GState & (int)CGS.CGSF_DEAD) > 0)
                    return;

                if (Network_Send.Instance.singleMode || ObjectManager.instance.isSingleMode == true)
                {
                    int skill_level = 1;
					if (ObjectManager.instance.isSingleMode)
					{
			            skill_level = ObjectManager.instance.hitCheckSkillLevel - 1;
					}
					else
					{
						if (obj.playerData != null)
                    	{
                    	    skill_level = obj.playerData.GetSkillLevel(skill.index) - 1;
                    	    if (skill_level < 0)
                    	        skill_level = 0;
                    	}
					}
                    if(skill._default == 1) skill_level = 0;
                    if(obj.playerData == null) skill_level = 0;


                    List<ObjectData> list = getSkillTarget(obj, skill);
                    if (list != null && list.Count > 0)
                    {
                        int totalReflection = 0;
                        Dictionary<int, CharAnimator.SkillEffectInfo> info_list = new Dictionary<int, CharAnimator.SkillEffectInfo>();
                        for (int i = 0; i < list.Count; i++)
                        {
                            int damage = 0;

							int ret = ObjectManager.instance.GetDamage(obj, list[i], ref damage, skillNum, skill_level);
							if(ret > 0)
							{
								CharAnimator.SkillEffectInfo info = new CharAnimator.SkillEffectInfo();
								info.target = list[i].nOID;
								info.damageFlag = 0;
								info.damage = damage;
								info.realDamage = damage;
								info.HP_target = 0;
								info.Absorb_HP = 0;
								info.Absorb_MP = 0;
								info.ReflectionDamage = 0;
								if(list[i].status.reflection_damage_per > 0)
								{
									totalReflection += (int)((float)damage * (float) list[i].status.reflection_damage_per / 10000f);
                                }

								if (ret == 2)
								{
									info.damageFlag = (int)DAMAGE_FLAG.DF_CRITICAL;
								}

                                info_list.Add(list[i].nOID, info);
							}
                        }

						if(totalReflection > 0)
						{
							CharAnimator.SkillEffectInfo info = new CharAnimator.SkillEffectInfo();
							info.target = obj.nOID;
							info.damageFlag = 0;
							info.damage = 0;
							info.realDamage = 0;
							info.HP_target = 0;
							info.Absorb_HP = 0;
							info.Absorb_MP = 0;
							info.ReflectionDamage = totalReflection;
							info_list.Add(obj.nOID, info);
						}

                        if (obj != null && obj.animator != null)
                        {
                            obj.animator.skillEffect.AddSkillEffect(skillNum, 0, nOID, list[0].nOID, 0, info_list, false);
                        }
                    }
                }

                obj.isCheckHit = false;
            }
        }
    }

    public void CameraShake(int skillNum)
    {
        if (Application.isPlaying && ObjectManager.instance != null && ObjectManager.instance.GetCurrentPlayer() == _parent && UICharacterSelect.instance == null)
        {
            CharAnimator parent = gameObject.GetComponentInParent<CharAnimator>();
            if (parent.objData.nPID == ObjectManager.instance.playerUID)
            {
                XML_Skill_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
                XML_Skill skillData = skillTable.skill.Find(s => s.index == skillNum);

                if (CameraController.instance != null && skillData != null)
                    CameraController.instance.Shake(skillData.camerashakeskill, skillData.cameratimeskill);
            }
        }
    }

    private void CheckRangePlayer(XML_Skill skill)
    {
        XML_Skill_Effect_Area area = skill.level_info[0].level[0].sk_effect[0].se_damage[0].skill_target_info[0];
        SortedDictionary<int, PlayerData> playerList = ObjectManager.instance.pcObjectList;
        Vector3 originPos = ObjectManager.instance.playerData.gameObject.transform.localPosition;
        List<int> resultList = new List<int>();
        foreach (KeyValuePair<int, PlayerData> kv in playerList)
        {
            if (kv.Value.isMyPlayer == false)
            {
                if (kv.Value.objectData == null) continue;
                if (kv.Value.objectData.gameObject == null) continue;
                Vector3 targetPos = kv.Value.objectData.gameObject.transform.localPosition;
                if (area.radius != 0)
                {
                    float radius = area.radius * 0.01f;
                    float angle = area.angle;
                    Transform trans = ObjectManager.instance.playerData.gameObject.transform;
                    if (IsContainCircle(targetPos, originPos, radius, angle, trans.forward))
                    {
                        resultList.Add(kv.Key);
                    }
                }
                else
                {
                    if (IsContainRect(targetPos, originPos, (area.width * 0.01f), (area.length * 0.01f)))
                    {
                        resultList.Add(kv.Key);
                    }
                }
            }
        }

        for (int i = 0; i < resultList.Count; i++)
        {
        }
    }

    private bool IsContainCircle(Vector3 objPos, Vector3 playerPos, float radius, float angle, Vector3 playerForward)
    {
        float distance = Vector3.Distance(objPos, playerPos);
        if (distance < radius)
        {
            Vector3 curForward = playerForward;
            float curAngle = angle;
            if (angle < 0)
            {
                curForward = -playerForward;
                curAngle = System.Math.Abs(angle + 180.0f);
            }

            curForward.y = curForward.z;
            curForward.z = 0.0f;

            Vector3 objPos2 = new Vector3(objPos.x, objPos.z, 0.0f);
            Vector3 orginPos2 = new Vector3(playerPos.x, playerPos.z, 0.0f);
            Vector3 slopeVector = Vector3.Normalize(objPos2 - orginPos2);
            float curCos = Vector3.Dot(curForward, slopeVector);
            float curRad = Mathf.Acos(curCos);
            float curResultAngle = curRad * 180 / Mathf.PI;
            if (curResultAngle < (curAngle * 0.5f))
            {
                return true;
            }

            return false;
        }
        return false;
    }

    private bool IsContainRect(Vector3 objPos, Vector3 playerPos, float width, float height)
    {

        Vector3 startLB = Vector3.zero;
        Vector3 endLB = Vector3.zero;
        Vector3 startRB = Vector3.zero;

        Transform trans = ObjectManager.instance.playerData.gameObject.transform;

        startLB = playerPos + trans.right * width * 0.5f;
        startRB = playerPos + trans.forward * height;
        endLB = startRB + trans.right * width * 0.5f * -1;

        Vector3 bottomPos = playerPos + trans.forward * width * 0.5f;

        float width2 = Vector3.Distance(endLB, startLB);

        Vector3 curForward = Vector3.Normalize(bottomPos - startLB);
        if (IsContainCircle(objPos, startLB, width2, 90, curForward))
        {
            Vector3 startRB2 = startRB + trans.forward * width * 0.5f * -1;
            curForward = Vector3.Normalize(startRB2 - endLB);
            return IsContainCircle(startRB2, endLB, width2, 90, curForward);
        }
        return false;
    }

    public void OnLookAtTarget()
    {
        if (_parent)
        {
            _parent.SendMessage("LookAtTarget", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void RunWhiteBackground(float during = 0.001f)
    {
        if (Application.isPlaying == false) return;

        if (_parent)
        {
            _parent.SendMessage("RunWhiteBackground", during, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void RunBlackBackground(float during = 0.001f)
    {
        if (Application.isPlaying == false) return;

        if (_parent)
        {
            _parent.SendMessage("RunBlackBackground", during, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void SetFovScale(AnimationEvent aniEvent)
    {
        if (Application.isPlaying == false) return;

        if (_parent)
        {
            _parent.SendMessage("SetFovScale", aniEvent, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void ShakeCamera(float shakeSize)
    {
        if (Application.isPlaying == false) return;

        if (_parent)
        {
            _parent.SendMessage("ShakeCamera", shakeSize, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void ShakeCameraWithTime(AnimationEvent aniEvent)
    {
        if (Application.isPlaying == false) return;

        if (_parent)
        {
            _parent.SendMessage("ShakeCameraWithTime", aniEvent, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void SetCameraOffset(AnimationEvent aniEvent)
    {
        if (Application.isPlaying == false) return;

        if (_parent)
        {
            _parent.SendMessage("SetCameraOffset", aniEvent, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnHit(int hit)
    {
        CheckHit(hit);
    }

    public void SetMolt(string parts)
    {
        if (Application.isPlaying == false) return;

        if (_parent) _parent.SendMessage("SetMolt", parts, SendMessageOptions.DontRequireReceiver);
    }

    public void WeaponHide()
    {
        if(isWeaponShow)
        {
            isWeaponShow = false;

            RunEffect("{\"rootName\":\"\","
                + "\"sourceName\":\"Assets/Design/Fx/Prefabs/EdgeWalker_Eff/EdgeWalker_Sword_Par01.prefab\","
                + "\"offsetX\":\"0.1028011\","
                + "\"offsetY\":\"2.145004\","
                + "\"offsetZ\":\"-0.5228278\","
                + "\"rotationX\":\"3.051759E-05\","
                + "\"rotationY\":\"9.207153\","
                + "\"rotationZ\":\"8.537749E-06\","
                + "\"size\":\"1\","
                + "\"isSync\":\"False\","
                + "\"delayTime\":\"0\"}");

            if(WeaponSocket != null)
            {
                Animator animator = WeaponSocket.GetComponentInChildren<Animator>();
                if(animator != null)
                {
                    animator.Play("Off");
                }
            }
        }
    }

    public void WeaponShow()
    {
        if(!isWeaponShow)
        {
            RunEffect("{\"rootName\":\"\","
                + "\"sourceName\":\"Assets/Design/Fx/Prefabs/EdgeWalker_Eff/EdgeWalker_Sword_Par01.prefab\","
                + "\"offsetX\":\"0.1028011\","
                + "\"offsetY\":\"2.145004\","
                + "\"offsetZ\":\"-0.5228278\","
                + "\"rotationX\":\"3.051759E-05\","
                + "\"rotationY\":\"9.207153\","
                + "\"rotationZ\":\"8.537749E-06\","
                + "\"size\":\"1\","
                + "\"isSync\":\"False\","
                + "\"delayTime\":\"0\"}");
            isWeaponShow = true;
            if(WeaponSocket != null)
            {
                Animator animator = WeaponSocket.GetComponentInChildren<Animator>();
                if(animator != null)
                {
                    animator.Play("On");
                }
            }
        }
    }

    public void TeleportTarget(float fDist)
    {
        if (Application.isPlaying == false) return;

        if (_parent) _parent.SendMessage("TeleportTarget", fDist, SendMessageOptions.DontRequireReceiver);
    }

    public void OnRecvSkillStart()
    {
        if (Application.isPlaying == false) return;

        if (_parent) _parent.SendMessage("OnRecvSkillStart", SendMessageOptions.DontRequireReceiver);
    }

    public void OnRecvSkillEnd()
    {
        if (Application.isPlaying == false) return;

        if (_parent) _parent.SendMessage("OnRecvSkillEnd", SendMessageOptions.DontRequireReceiver);
    }

    public void OnRecvTakeAimStart()
    {
        if (_parent) _parent.SendMessage("setTargetPos", SendMessageOptions.DontRequireReceiver);
    }

    public void OnRecvTakeAimEnd()
    {
    }

    public void StartHideObject(GameObject obj)
    {
        StartCoroutine("RunHideObject", obj);
    }

    public void StartShowObject(GameObject obj)
    {
        StartCoroutine("RunShowObject", obj);
    }

    protected virtual IEnumerator RunHideObject(GameObject obj)
    {
        float showTime = 0.0f;
        MeshRenderer[] meshes = obj.GetComponentsInChildren<MeshRenderer>();
        SkinnedMeshRenderer[] skinmeshes = obj.GetComponentsInChildren<SkinnedMeshRenderer>();

        float _hideValue = 0.0f;

        while (showTime < 1.0)
        {
            _hideValue = showTime;
            foreach (MeshRenderer mesh in meshes)
            {
                for (int i = 0; i < mesh.materials.Length; i++)
                {
                    if (mesh.materials[i] != null)
                    {
                        mesh.materials[i].SetFloat("_HideValue", _hideValue);
                    }
                }
            }
            foreach (SkinnedMeshRenderer smesh in skinmeshes)
            {
                for (int i = 0; i < smesh.materials.Length; i++)
                {
                    if (smesh.materials[i] != null)
                    {
                        smesh.materials[i].SetFloat("_HideValue", _hideValue);
                    }
                }
            }
            showTime += Time.deltaTime * 5;
            yield return null;
        }

        foreach (MeshRenderer mesh in meshes)
        {
            for (int i = 0; i < mesh.materials.Length; i++)
            {
                if (mesh.materials[i] != null)
                {
                    mesh.materials[i].SetFloat("_HideValue", 1.0f);
                }
            }
        }
        foreach (SkinnedMeshRenderer smesh in skinmeshes)
        {
            for (int i = 0; i < smesh.materials.Length; i++)
            {
                if (smesh.materials[i] != null)
                {
                    smesh.materials[i].SetFloat("_HideValue", 1.0f);
                }
            }
        }
    }

    protected virtual IEnumerator RunShowObject(GameObject obj)
    {
        float showTime = 1.0f;
        MeshRenderer[] meshes = obj.GetComponentsInChildren<MeshRenderer>();
        SkinnedMeshRenderer[] skinmeshes = obj.GetComponentsInChildren<SkinnedMeshRenderer>();

        float _hideValue = 1.0f;

        while (showTime > 0.0)
        {
            _hideValue = showTime;
            foreach (MeshRenderer mesh in meshes)
            {
                for (int i = 0; i < mesh.materials.Length; i++)
                {
                    if (mesh.materials[i] != null)
                    {
                        mesh.materials[i].SetFloat("_HideValue", _hideValue);
                    }
                }
            }
            foreach (SkinnedMeshRenderer smesh in skinmeshes)
            {
                for (int i = 0; i < smesh.materials.Length; i++)
                {
                    if (smesh.materials[i] != null)
                    {
                        smesh.materials[i].SetFloat("_HideValue", _hideValue);
                    }
                }
            }
            showTime -= Time.deltaTime * 5;
            yield return null;
        }

        foreach (MeshRenderer mesh in meshes)
        {
            for (int i = 0; i < mesh.materials.Length; i++)
            {
                if (mesh.materials[i] != null)
                {
                    mesh.materials[i].SetFloat("_HideValue", 0.0f);
                }
            }
        }
        foreach (SkinnedMeshRenderer smesh in skinmeshes)
        {
            for (int i = 0; i < smesh.materials.Length; i++)
            {
                if (smesh.materials[i] != null)
                {
                    smesh.materials[i].SetFloat("_HideValue", 0.0f);
                }
            }
        }
    }

    public void CollectMotionComplete()
    {
        if (Application.isPlaying == false) return;

        if (_parent)
            _parent.SendMessage("CollectComplete", SendMessageOptions.DontRequireReceiver);
    }

    public void MakeSmokeEffect()
    {
        RunEffect("{\"rootName\":\"\"," +
            "\"sourceName\":\"Assets/Design/Fx/Prefabs/Boss_Lilis_Eff/Boss_Lilis_run_smoke.prefab\"," +
            "\"offsetX\":\"0\"," +
            "\"offsetY\":\"0\"," +
            "\"offsetZ\":\"0\"," +
            "\"rotationX\":\"0\"," +
            "\"rotationY\":\"0\"," +
            "\"rotationZ\":\"0\"," +
            "\"size\":\"1\"," +
            "\"isSync\":\"False\"," +
            "\"delayTime\":\"0\"}");
    }

    public void FootStep()
    {
        XML_Map_Table mapTable = (XML_Map_Table)MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>();
        XML_Map mapInfo = mapTable.smap.Find(s => s.index == ObjectManager.instance.playerData.nMapID);

        if (mapInfo != null)
            SoundManager.instance.RunSound(mapInfo.Foot_sound, transform.position);
        else
            SoundManager.instance.RunSound(3001, transform.position);
    }

    void OnDestroy()
    {
        if (ObjectManager.instance == null) return;
        ObjectData charData = ObjectManager.instance.GetObject(nOID);

        if (charData != null)
        {
            foreach (KeyValuePair<int, ObjectData.BuffInfo> buff in charData.getBuffList)
            {
                if (buff.Value.buff_effect != null)
                {
                    AutoDestroy ad = buff.Value.buff_effect.GetComponent<AutoDestroy>();
                    if (ad != null)
                        ad.DestroyThis();
                }
                if (buff.Value.buff_effect2 != null)
                {
                    AutoDestroy ad = buff.Value.buff_effect2.GetComponent<AutoDestroy>();
                    if (ad != null)
                        ad.DestroyThis();
                }
            }
        }
    }

    // ISSUE : FinalPrologue에서 첫 번째 장면에서 SkillCast_Stand, SkillCast_Move를 했을 때
    // 캐릭터가 보이지 않는 문제가 있었음.
    // 항상 다 켜고 시작한다.
    public void TurnOnMesh()
    {
        for(int i = 0; i < rendererList.Count; i++)
        {
            rendererList[i].enabled = true;
        }
    }

    void OnEnable()
    {
        var ator = rimEffectList.GetEnumerator();
        while(ator.MoveNext())
        {
            ator.Current.Value.material.SetFloat("_HideValue", 0.0f);
        }
    }
}
