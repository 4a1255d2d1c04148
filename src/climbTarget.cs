/*
 * Draws a floating text label at this object's screen position. The label fades in while the
 * object is on screen and within 60 units of the main camera, over an optional background texture.
 */
using System;
using UnityEngine;

[System.Serializable]
public class climbTarget : MonoBehaviour {
	
	public string targetName = "climb";
	
	public Font townNameFont;
	
	public Texture2D background;
	
	public GUIContent mContent;
	
	public GUIStyle mStyle;
	
	public float mAlpha;
	
	public int mPaddingX = 1, mPaddingY = 1;
	
	public virtual void OnGUI() {
		Vector3 pos = this.transform.position;
		Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
		// Points behind the camera get no label.
		if (screenPos.z < 0) {
			return;
		}
		float alpha = (screenPos.x > 0 && screenPos.y > 0 && screenPos.x < Screen.width && screenPos.y < Screen.height && Vector3.Distance(pos, Camera.main.transform.position) < 60.0f) ? 1.0f : 0;
		// Moves a tenth of the way toward the target alpha per 0.01 s frame and skips drawing once
		// nearly invisible.
		this.mAlpha = Mathf.Lerp(this.mAlpha, alpha, Time.deltaTime * 10);
		if (this.mAlpha < 0.001f) {
			return;
		}
		if (this.mStyle == null) {
			this.mStyle = new GUIStyle();
			this.mStyle.alignment = TextAnchor.MiddleCenter;
		}
		if (this.mContent == null) {
			this.mContent = new GUIContent();
		}
		this.mStyle.font = this.townNameFont;
		this.mContent.text = this.targetName;
		Vector2 contentSize = this.mStyle.CalcSize(this.mContent);
		// GUI y runs downward, so the screen y is flipped around Screen.height to centre the
		// padded box.
		Rect backRect = new Rect(screenPos.x - (contentSize.x * 0.5f) - this.mPaddingX, Screen.height - screenPos.y - (contentSize.y * 0.5f) - this.mPaddingY, contentSize.x + this.mPaddingX * 2.0f, contentSize.y + this.mPaddingY * 2.0f);
		if (this.background != null) {
			Color restoreColor = GUI.color;
			GUI.color = new Color(1f, 1f, 1f, this.mAlpha);
			GUI.DrawTexture(backRect, this.background);
			GUI.color = restoreColor;
		}
		// Shifts the text box one pixel up and left of the background.
		backRect.xMin -= 1f;
		backRect.xMax -= 1f;
		backRect.yMin -= 1f;
		backRect.yMax -= 1f;
		this.mStyle.normal.textColor = new Color(1f, 1f, 1f, this.mAlpha);
		GUI.Label(backRect, this.mContent, this.mStyle);
	}
}
