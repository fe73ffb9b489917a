using UnityEngine;

public class CameraMove : MonoBehaviour
{
	private const float SMOOTH_FACTOR = 8f;

	private float minX;
	private float maxX;

	/// <summary> Х перемещения по экрану для движения камеры</summary>
	private float moveX;
	/// <summary>Х перемещения для анимации</summary>
	private float targetX;

	/// <summary>позиция экрана</summary>
	private Vector3 posStart;

	// если перемещаем камеру
	private bool isDragMode;

	void Start()
	{
		// граница перемещения камеры по координатам
		minX = (ScreenManager.NATIVE_SCREEN_WIDTH - Singleton<ScreenManager>.instance.sceneRect.width) * -.5f;
		maxX = Mathf.Abs(minX);

		Singleton<InputManager>.instance.OnClickEvent += OnClickEvent;
		Singleton<InputManager>.instance.OnMoveEvent += OnMoveEvent;
	}

	void OnDestroy()
	{
		if (Singleton<InputManager>.instance != null)
		{
			Singleton<InputManager>.instance.OnClickEvent -= OnClickEvent;
			Singleton<InputManager>.instance.OnMoveEvent -= OnMoveEvent;
		}
	}

	void FixedUpdate()
	{
		MoveCamera();
	}


	/// <summary>При нажатии включаем перетаскивание и запоминаем позицию камеры</summary>
	private void OnClickEvent(GameObject obj, TouchEvent e)
	{
		// Any event other than DOWN ends dragging, and the start position is captured only on
		// DOWN.
		isDragMode = e == TouchEvent.DOWN;
		if (isDragMode)
			posStart = transform.position;
	}

	/// <summary>Двигаем наблюдение по экрану</summary>
	private void OnMoveEvent(Vector3 posDelta)
	{
		if (!isDragMode)
			return;

		// х вычислится для каждого кадра
		moveX = posStart.x - posDelta.x;
	}

    /// <summary>
    /// Перемещение камеры:
    /// Подготовка целевых значений, прохождение через свои граничные значения
    /// для реализации плавности изменения координаты присваиваем значения на плоскости транформу
    /// </summary>
    private void MoveCamera()
	{
		// Установка Х для плавного изменения координаты
		targetX = Mathf.Lerp(transform.position.x, moveX, SMOOTH_FACTOR * Time.deltaTime);

		// ограничение левом и правым краем
		targetX = Mathf.Clamp(targetX, minX, maxX);

		// установка итогового значения
		transform.position = new Vector3(targetX, transform.position.y, transform.position.z);
	}
}
