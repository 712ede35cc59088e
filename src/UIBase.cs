/*
 * A MonoBehaviour holding only a private integer step field.
 */
using UnityEngine;

public class UIBase : MonoBehaviour {

	private int m_Step;
}
