/*
 * Swaps the main textures of up to five renderers to fever textures and back. Awake records each
 * assigned renderer's original main texture in a dictionary keyed by renderer. ChangeTexure
 * applies a fever texture only where both renderer and texture are set. Revert restores the
 * recorded originals, skipping unassigned renderers.
 */
using UnityEngine;
using System.Collections.Generic;
using LantaRex;

public class ChangeTexture : MonoBehaviour {

    public Renderer HeadMesh;
    public Renderer BodyMesh;
	public Renderer HairMesh;
    public Renderer Object1Mesh;
    public Renderer Object2Mesh;

    public Texture FeverHeadTexture;
    public Texture FeverBodyTexture;
    public Texture FeverHairTexture;
    public Texture FeverObject1Texture;
    public Texture FeverObject2Texture;

    /// <summary>
    /// Filled only in Awake, so a renderer assigned later has no entry and Revert leaves it
    /// unchanged.
    /// </summary>
    private Dictionary<Renderer, Texture> arrOrgTexture = new Dictionary<Renderer, Texture>();

	// Use this for initialization
	void Awake ()
    {
        if(HeadMesh != null)
        {
            // Reading Renderer.material gives this renderer its own material instance, so later
            // texture changes do not reach other renderers sharing the material.
            arrOrgTexture.Add(HeadMesh, HeadMesh.material.mainTexture);
        }
        if (BodyMesh != null)
        {
            // If one renderer were assigned to two slots, Add would throw ArgumentException for
            // the second.
            arrOrgTexture.Add(BodyMesh, BodyMesh.material.mainTexture);
        }
        if (HairMesh != null)
        {
            arrOrgTexture.Add(HairMesh, HairMesh.material.mainTexture);
        }
        if (Object1Mesh != null)
        {
            arrOrgTexture.Add(Object1Mesh, Object1Mesh.material.mainTexture);
        }
        if (Object2Mesh != null)
        {
            arrOrgTexture.Add(Object2Mesh, Object2Mesh.material.mainTexture);
        }
    }

    public void ChangeTexure()
    {
        // A slot with no fever texture keeps its current texture, so a partial set swaps only
        // those parts.
        if (HeadMesh != null && FeverHeadTexture != null)
        {
            HeadMesh.material.mainTexture = FeverHeadTexture;
        }
        if (BodyMesh != null && FeverBodyTexture != null)
        {
            BodyMesh.material.mainTexture = FeverBodyTexture;
        }
        if (HairMesh != null && FeverHairTexture != null)
        {
            HairMesh.material.mainTexture = FeverHairTexture;
        }
        if (Object1Mesh != null && FeverObject1Texture != null)
        {
            Object1Mesh.material.mainTexture = FeverObject1Texture;
        }
        if (Object2Mesh != null && FeverObject2Texture != null)
        {
            Object2Mesh.material.mainTexture = FeverObject2Texture;
        }
    }

    public void Revert()
    {
        // Reused for all five lookups; each successful TryGetValue overwrites it before it is
        // assigned.
        Texture Tex = null;

        if (HeadMesh != null && arrOrgTexture.TryGetValue(HeadMesh, out Tex))
        {
            HeadMesh.material.mainTexture = Tex;
        }
        if (BodyMesh != null && arrOrgTexture.TryGetValue(BodyMesh, out Tex))
        {
            BodyMesh.material.mainTexture = Tex;
        }
        if (HairMesh != null && arrOrgTexture.TryGetValue(HairMesh, out Tex))
        {
            HairMesh.material.mainTexture = Tex;
        }
        if (Object1Mesh != null && arrOrgTexture.TryGetValue(Object1Mesh, out Tex))
        {
            Object1Mesh.material.mainTexture = Tex;
        }
        if (Object2Mesh != null && arrOrgTexture.TryGetValue(Object2Mesh, out Tex))
        {
            Object2Mesh.material.mainTexture = Tex;
        }
    }
}
