using UnityEngine;

/// <summary>
/// Toggles child Text_EcoMode on eco-mode notices from projector control; detaching on destroy
/// keeps the manager from calling a destroyed object.
/// </summary>
public class EcoMode : MonoBehaviour
{
	#region MonoBehaviours
	
	// Start is called before the first frame update
	void Start()
	{
		// 省力モードの信号を通知
		Singleton.Template<Converter.Manager>.Instance.AttachNoticeEcoMode(NoticeEcoMode);
	}

	// Called when the object is being destroyed.
	private void OnDestroy()
	{
		// 省力モードの信号通知を解除
		Singleton.Template<Converter.Manager>.Instance.DetachNoticeEcoMode(NoticeEcoMode);
	}
	
	#endregion

	#region Privates/Prorates/Internals

	/// <summary>
	/// プロジェクター制御から省力モードの信号を通知
	/// </summary>
	void NoticeEcoMode(bool valid)
	{
		// 省力モードの表示
		this.transform.Find("Text_EcoMode").gameObject.SetActive(valid);
	}

	#endregion
}
