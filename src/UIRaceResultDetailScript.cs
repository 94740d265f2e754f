/*
 * Builds one result row per drift corner in a grid and fills them in. CreateCornerItems reuses the
 * template row as corner 1 and clones it for corners 2 to num, each named through
 * UIRaceResultDriftCornerScript.GetGameObjectName. SetupCornerResult later finds a row by that
 * same name and passes the evaluation texts to it.
 */
using System;
using UnityEngine;

public class UIRaceResultDetailScript : MonoBehaviour
{
	[SerializeField]
	private GameObject objectCornerItem;
	[SerializeField]
	private GameObject objectGrid;
	
	public void CreateCornerItems(int num)
	{
		// Zero or a negative count hides the template row, and no rows are created.
		if (num < 1) {
			this.objectCornerItem.SetActive(false);
		}
		else{
			this.objectCornerItem.name = UIRaceResultDriftCornerScript.GetGameObjectName(1);
			this.setCornerNo(this.objectCornerItem, 1);
			
			if (num > 1) {
				UIGrid   grid = objectGrid.GetComponent<UIGrid>();
				
				float cellH = grid.cellHeight;
				Vector3  localPos = this.objectCornerItem.transform.localPosition;
				Quaternion localRot = this.objectCornerItem.transform.localRotation;
				Vector3  localScl = this.objectCornerItem.transform.localScale;
				for (int i = 2; i <= num; i++) {
					
					GameObject createdObject = (GameObject)UnityEngine.Object.Instantiate(this.objectCornerItem);
					createdObject.name = UIRaceResultDriftCornerScript.GetGameObjectName(i);
					
					Transform createdTransform = createdObject.transform;
					createdTransform.parent = this.objectGrid.transform;
					// Each clone goes one cell height below the previous one. With the template at
					// y 0 and cellHeight 40, Corner2 lands at -40 and Corner3 at -80 before the
					// grid repositions.
					localPos.y -= cellH;
					createdTransform.localPosition = localPos;
					createdTransform.localRotation = localRot;
					createdTransform.localScale = localScl;
					
					this.setCornerNo(createdObject, i);
				}
				
				grid.repositionNow = true;
			}
		}
	}
	
	public void SetupCornerResult(int no, string inEval, string inDiff, string outEval, string outDiff)
	{
		// A number with no matching row is ignored.
		Transform transform = this.objectGrid.transform.FindChild(UIRaceResultDriftCornerScript.GetGameObjectName(no)); 
		if (transform != null) {
			UIRaceResultDriftCornerScript cornerScript = transform.GetComponent<UIRaceResultDriftCornerScript>();
			cornerScript.SetupResult(inEval, inDiff, outEval, outDiff);
		}
	}
	
	private void setCornerNo(GameObject obj, int no)
	{
		UIRaceResultDriftCornerScript cornerScript = obj.GetComponent<UIRaceResultDriftCornerScript>();
		cornerScript.SetCornerNo(no);
	} 
}
