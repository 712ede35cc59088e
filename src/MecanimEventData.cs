/*
 * Spawns particle effects from a JSON event description and tracks them so CleanEffect can destroy
 * them later. RunEventEffect parses the JSON, finds an optional root child by name and loads the
 * prefab from Resources. It then parses the offset, rotation and size strings, scales the particle
 * systems in the instance, and places the instance relative to the root or to this object.
 * CleanEffect destroys every tracked instance immediately and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using VelveVio.Effect;

public class MecanimEventData : MonoBehaviour
{
    public Object lastEdit;

    /// <summary>
    /// Holds the instances spawned by RunEventEffect; CleanEffect destroys them and clears the
    /// list.
    /// </summary>
    public List<GameObject> effectList = new List<GameObject>();
    public void RunEventEffect(string json)
    {
        effetParameter effectData = LitJson.JsonMapper.ToObject<effetParameter>(json);

        GameObject rootObject = null;
        GameObject soruceObject = null;
        Vector3 hitOffset = Vector3.zero;
        Vector3 hitRotation = Vector3.zero;
        float hitScale = 1f;

        // Every field is optional: an empty string keeps the default of no root, zero offset and
        // rotation, and scale 1.
        if (effectData.rootName != string.Empty)
        {
            Transform rootTr = CommonUtil.FindChild(transform, effectData.rootName);
            if(rootTr != null)
            {
                rootObject = rootTr.gameObject;
            }
            
        }

        if (effectData.sourceName != string.Empty)
        {
            // The prefab is loaded only outside play mode; in play mode soruceObject stays null
            // and nothing is spawned.
            if(Application.isPlaying == false)
            {
                effectData.sourceName = effectData.sourceName.Replace("Assets/", string.Empty);
                effectData.sourceName = effectData.sourceName.Replace("Resources/", string.Empty);
                effectData.sourceName = effectData.sourceName.Replace(".prefab", string.Empty);

                soruceObject = Resources.Load(effectData.sourceName) as GameObject;
            }
        }

        if (effectData.offsetX != string.Empty)
        {
            // float.Parse uses the current culture and throws on text that is not a number.
            hitOffset.x = float.Parse(effectData.offsetX);
        }
        if (effectData.offsetY != string.Empty)
        {
            hitOffset.y = float.Parse(effectData.offsetY);
        }
        if (effectData.offsetZ != string.Empty)
        {
            hitOffset.z = float.Parse(effectData.offsetZ);
        }

        if (effectData.rotationX != string.Empty)
        {
            hitRotation.x = float.Parse(effectData.rotationX);
        }
        if (effectData.rotationY != string.Empty)
        {
            hitRotation.y = float.Parse(effectData.rotationY);
        }
        if (effectData.rotationZ != string.Empty)
        {
            hitRotation.z = float.Parse(effectData.rotationZ);
        }

        if(effectData.size != string.Empty)
        {
            hitScale = float.Parse(effectData.size);
        }

        if (soruceObject)
        {
            GameObject hitInstance = null;
            // A size of 0 means use this object's x scale; otherwise size is multiplied by it, so
            // size 2 on an object scaled 1.5 gives 3.
            if (hitScale == 0)
            {
                hitScale = transform.localScale.x;
            }
            else
            {
                hitScale *= transform.localScale.x;
            }

            if(Application.isPlaying == false)
            {
                hitInstance = Instantiate(soruceObject, transform.position, transform.rotation) as GameObject;
                effectList.Add(hitInstance);

                var ps = hitInstance.GetComponent<ParticleSystem>();
                if (ps != null)
                {
                    ps.gameObject.AddComponent<ScaledParticle>().Resize(hitScale);
                }
                // Particle systems get a ScaledParticle component so that the loop below can
                // resize every one of them.
                var psChildren = hitInstance.GetComponentsInChildren<ParticleSystem>(true);
                foreach (var pstep in psChildren)
                {
                    pstep.gameObject.AddComponent<ScaledParticle>();
                }
            }
            
            var scaledParticles = hitInstance.GetComponentsInChildren<ScaledParticle>();
            foreach (var sep in scaledParticles)
            {
                sep.Resize(hitScale);
            }
            hitInstance.transform.parent = null;

            // With a root, the instance stays parented to it and moves with it; otherwise it is
            // placed relative to this object and then detached, keeping its world pose.
            if (rootObject)
            {
                Vector3 offset = hitOffset;
                hitInstance.transform.parent = rootObject.transform;
                hitInstance.transform.localPosition = offset;
                hitInstance.transform.localRotation = Quaternion.Euler(hitRotation);
                hitInstance.transform.localScale = new Vector3(hitScale, hitScale, hitScale);
            }
            else
            {
                hitInstance.transform.parent = transform;
                hitInstance.transform.localPosition = hitOffset;
                hitInstance.transform.localRotation = Quaternion.Euler(hitRotation);
                hitInstance.transform.localScale = new Vector3(hitScale, hitScale, hitScale);

                hitInstance.transform.parent = null;
            }
        }
    }

    public void CleanEffect()
    {
        // Uses DestroyImmediate, which works outside play mode where Destroy cannot be used.
        for (int i = effectList.Count - 1; i >= 0; i--)
        {
            DestroyImmediate(effectList[i]);
        }

        effectList.Clear();
    }
}
