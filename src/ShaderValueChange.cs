/*
 * Pushes hideValue into the _HideValue float of every material on the MeshRenderer found on this
 * object or a child, only on frames where the value changed.
 */
using UnityEngine;


public class ShaderValueChange : MonoBehaviour
{
	/// <summary>
	/// The hide value.
	/// </summary>
	public float hideValue;

	// プレ値.
	private float preValue;

	// メッシュ.
	private MeshRenderer _mesh;

	void Awake()
	{
		// メッシュ取得.
		_mesh = GetComponentInChildren<MeshRenderer>();

		preValue = hideValue;
	}

	void Update()
	{
		if( preValue != hideValue )
		{
			preValue = hideValue;

			for( int i = 0; i < _mesh.materials.Length; ++i )
			{
				if( _mesh.materials[i] != null )
					_mesh.materials[i].SetFloat( "_HideValue", preValue );
			}
		}
	}
}
