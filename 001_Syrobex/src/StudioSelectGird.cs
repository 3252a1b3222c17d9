/*
 * Draws the placement cursor for a studio item being moved. SetGrid sizes the highlight to the
 * item's footprint, centres the select icon and shows the cursor at the item's cell.
 * UpdateGridPosition then follows the item cell by cell, tinting the grid with the active colour
 * when the cell is free and with the inactive colour when StudioManager reports an overlap.
 * EndGrid forgets the target, while HideGrid only hides the cursor, so a later update shows it
 * again.
 */
using UnityEngine;

public class StudioSelectGird : ContentsBehaviour {
	[SerializeField] private Transform trnSelectIcon 	= null;
	[SerializeField] private RectTransform trnGrid		= null;
	[SerializeField] private UnityEngine.UI.Image imgGridColor = null;

	[SerializeField] private Color colorGridActive		= new Color(0.5f,1,0.5f, 0.5f);
	[SerializeField] private Color colorGridUnActive	= new Color(1f,0.5f,0.5f, 0.5f);

	private StudioObject targetObject = null;
	private Studio.GridPosition preGrid;
	private bool wasDuplicate = false;

	public void SetGrid(StudioObject target) {
		targetObject = target;
		gameObject.SetActive(true);

		if (trnGrid != null) {
			int scaleX;
			int scaleY;
			if (target.layoutType == Studio.LAYOUT_TYPE.FLOOR) {
				scaleX = 86;
				scaleY = 40;
			} else if (target.layoutType == Studio.LAYOUT_TYPE.WALL) {
				scaleX = 86;
				scaleY = 74;
			} else {
				scaleX = 86;
				scaleY = 86;
			}
			// Cell sizes match StudioObject.mapLocalPosition, minus 1; a 2x1 floor item gets 171
			// by 39.
			trnGrid.sizeDelta = new Vector2(scaleX*target.sizeX - 1, scaleY*target.sizeY - 1);
		}
		if (trnSelectIcon != null) {
			Vector2 trn = trnSelectIcon.localPosition;
			// Puts the icon at the footprint's horizontal centre: a 3-wide item gives x = 86.
			trn.x = (target.sizeX - 1) * 86/2;
			trnSelectIcon.localPosition = trn;
		}
		imgGridColor.color = colorGridActive;
		// Set to match the colour just applied and with preGrid at -1, so the first
		// update always re-evaluates and repaints when the state differs.
		wasDuplicate = false;
		preGrid.x = -1;
		preGrid.y = -1;
		UpdateGridPosition(target.nowGridPos);
	}

	public void EndGrid() {
		targetObject = null;
		gameObject.SetActive(false);
	}

	public void HideGrid() {
		gameObject.SetActive(false);
	}

	public void UpdateGridPosition(Studio.GridPosition nowGridPos) {
		// Does nothing when the cell is unchanged or no target is set.
		if (!preGrid.Equal(nowGridPos) && (targetObject != null)) {
			if (!gameObject.activeSelf) {
				gameObject.SetActive(true);
			}

			transform.localPosition = StudioManager.GetLocalPosFromGrid(targetObject.layoutType, nowGridPos);
			preGrid = nowGridPos;
			if (imgGridColor != null) {
				var isDuplicate = StudioManager.instance.CheckObjectDuplicate(targetObject, nowGridPos);
				// The colour is written only when the overlap state flips.
				if (isDuplicate != wasDuplicate) {
					imgGridColor.color = isDuplicate ? colorGridUnActive : colorGridActive;
					wasDuplicate = isDuplicate;
				}
			}
		}
	}
}
