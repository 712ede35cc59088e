using System.Collections.Generic;
using UnityEngine;
using LantaRex;

/// <summary>
/// Hands out effect objects by prefab path and takes them back for reuse. Every effect it makes
/// carries an AutoDestroy that returns it here instead of destroying it. The prefab comes from the
/// effect bundle, or from Resources (the "temp" path that ResourceManager.Load makes of it).
/// </summary>
public class EffectPool : MonoSingleton<EffectPool>
{
    private Dictionary<string, Object> _prefabs = new Dictionary<string, Object>();
    private Dictionary<string, Queue<GameObject>> _pool = new Dictionary<string, Queue<GameObject>>();
    private List<GameObject> _effects = new List<GameObject>();

    public override void Init()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Returns an active effect under root (none when root is null), or null when the prefab is
    /// missing.
    /// </summary>
    public GameObject LoadEffect(string path, Transform root = null)
    {
        GameObject effect = null;
        Queue<GameObject> queue = null;
        if (_pool.TryGetValue(path, out queue))
        {
            // Pooled effects that were destroyed with their parent are skipped.
            while (effect == null && queue.Count > 0)
                effect = queue.Dequeue();
        }

        if (effect != null)
        {
            effect.GetComponent<AutoDestroy>().Reset();
        }
        else
        {
            Object prefab = GetPrefab(path);
            if (prefab == null)
                return null;

            effect = Instantiate(prefab) as GameObject;
            if (effect == null)
                return null;

            AutoDestroy autoDestroy = effect.GetComponent<AutoDestroy>();
            if (autoDestroy == null)
                autoDestroy = effect.AddComponent<AutoDestroy>();
            autoDestroy.isDestroy = false;
            autoDestroy.pool = this;
            autoDestroy.path = path;

            _effects.Add(effect);
        }

        effect.transform.parent = root;
        effect.SetActive(true);
        return effect;
    }

    public void ReturnEffect(string path, GameObject obj)
    {
        if (obj == null)
            return;

        Queue<GameObject> queue = null;
        if (_pool.TryGetValue(path, out queue) == false)
        {
            queue = new Queue<GameObject>();
            _pool.Add(path, queue);
        }

        // A dead particle system keeps calling DestroyThis until its object is hidden here.
        if (queue.Contains(obj))
            return;

        obj.SetActive(false);
        obj.transform.parent = transform;
        queue.Enqueue(obj);
    }

    /// <summary>
    /// Makes one of each hit effect of the player's skills ahead of use.
    /// </summary>
    public void PreLoadPlayerDataEffect(ObjectData objectData)
    {
        if (objectData == null || objectData.playerData == null)
            return;

        XML_Skill_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
        if (skillTable == null)
            return;

        List<int> skills = new List<int>(objectData.playerData.ActiveSkillList.Keys);
        skills.AddRange(objectData.playerData.PassiveSkillList.Keys);

        for (int i = 0; i < skills.Count; ++i)
        {
            XML_Skill skill = skillTable.skill.Find(s => s.index == skills[i]);
            if (skill == null)
                continue;

            PreLoad(skill.hiteffectPath1);
            PreLoad(skill.hiteffectPath2);
        }
    }

    void PreLoad(string effectName)
    {
        if (string.IsNullOrEmpty(effectName))
            return;

        string path = "Assets/Design/Fx/Prefabs/Hit_Eff/" + effectName + ".prefab";
        if (_pool.ContainsKey(path))
            return;

        GameObject effect = LoadEffect(path);
        if (effect != null)
            ReturnEffect(path, effect);
    }

    /// <summary>
    /// Destroys every effect made here, pooled or in use, before the scene changes.
    /// </summary>
    public void ClearAll()
    {
        for (int i = 0; i < _effects.Count; ++i)
        {
            if (_effects[i] != null)
                Destroy(_effects[i]);
        }
        _effects.Clear();
        _pool.Clear();
        _prefabs.Clear();
    }

    Object GetPrefab(string path)
    {
        Object prefab = null;
        if (_prefabs.TryGetValue(path, out prefab))
            return prefab;

        prefab = MonoSingleton<ResourceManager>.instance.LoadEffect(path);
        if (prefab == null)
            prefab = MonoSingleton<ResourceManager>.instance.Load(path);

        if (prefab != null)
            _prefabs.Add(path, prefab);
        return prefab;
    }
}
