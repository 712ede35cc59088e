/*
 * Holds a category number and the label that shows its count.
 */
using UnityEngine;

public class UIAchievementCategoryWindow : MonoBehaviour {
	public int CategoryNum;
	public UILabel countLabel;
}
