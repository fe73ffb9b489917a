/*
 * Derives screen orientation, aspect, scene size and sprite scale in Awake from the screen size
 * and the main camera's orthographic size, for other objects to read.
 */
using UnityEngine;

public class ScreenManager : Singleton<ScreenManager>
{
	public const float NATIVE_SCREEN_WIDTH = 1400;
	public const float NATIVE_SCREEN_ASPECT = 0.75f;

	[HideInInspector]
	public Vector3 spriteScale;

	public Orientation screenOrientation { get; private set; }
	public float screenAspect { get; set; }
	public float screenDensity { get; set; }

	public Vector2 sceneSize { get; set; }

	public Rect sceneRect { get; set; }
	public Rect sceneRectNative { get; set; }

	public Vector2 sceneCenter { get; set; }

	public override void Awake()
	{
		base.Awake ();

		this.screenOrientation = Screen.width > Screen.height ? Orientation.HORIZONTAL : Orientation.VERTICAL;
		// Aspect is the short side over the long side, and density compares it with the native
		// 0.75. For example, 1920×1080 gives an aspect of 0.5625 and a density of 0.75/0.5625 ≈
		// 1.33.
		this.screenAspect = this.screenOrientation == Orientation.HORIZONTAL ? (float)Screen.height / (float)Screen.width : (float)Screen.width / (float)Screen.height;
		this.screenDensity = this.screenOrientation == Orientation.HORIZONTAL ? ScreenManager.NATIVE_SCREEN_ASPECT / this.screenAspect : this.screenAspect / NATIVE_SCREEN_ASPECT;

		this.sceneSize = new Vector2 ((int)(Camera.main.orthographicSize * 2), (int)(Camera.main.orthographicSize * 2));
		// With an orthographic size of 5, the scene starts at 10×10 and in landscape widens to
		// 10/0.5625 ≈ 17.78. Dividing that by the density gives a native width of 13.33.
		this.sceneSize = Vector2.Scale (this.sceneSize, new Vector2 (this.screenOrientation == Orientation.HORIZONTAL ? 1 / this.screenAspect : this.screenAspect, 1));
		this.sceneRect = new Rect (-this.sceneSize.x / 2, -this.sceneSize.y / 2, this.sceneSize.x, this.sceneSize.y);
		this.sceneRectNative = new Rect (this.sceneRect.xMin * (1 / this.screenDensity), this.sceneRect.yMin, this.sceneSize.x * (1 / this.screenDensity), this.sceneSize.y);
		this.sceneCenter = Vector2.zero;

		// A size of 5 gives a scale of 1, since the quotient is truncated.
		this.spriteScale = Vector2.one * (int)(Camera.main.orthographicSize / 4);
		this.spriteScale.z = 1.0f;
	}
}
