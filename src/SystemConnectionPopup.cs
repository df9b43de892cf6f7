using UnityEngine;

/// <summary>
/// The retry popup shown when a back-end call fails. It sits on an active object of the scene;
/// popup is its visible part, hidden until InitializeAndShow. Tapping retry (OnClick, from the
/// retry button) hides it and runs the retry on the main thread.
/// </summary>
public class SystemConnectionPopup : MonoBehaviour
{
	public static SystemConnectionPopup Instance;

	public GameObject popup;

	private System.Action onRetry;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// May be called from a worker thread, so the popup is shown on the main thread.
	/// </summary>
	public void InitializeAndShow(System.Action retry)
	{
		DoOnMainThread.ExecuteOnMainThread.Enqueue(() =>
		{
			onRetry = retry;
			popup.SetActive(true);
		});
	}

	public void OnClick()
	{
		popup.SetActive(false);
		System.Action retry = onRetry;
		onRetry = null;
		if (retry != null)
			retry();
	}
}
