using UnityEngine;
using UnityEngine.UI;

public class Emergency : MonoBehaviour
{
	#region MonoBehaviours
	
	// Start is called before the first frame update
	void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
		Status.Manager status = Singleton.Template<Status.Manager>.Instance;

		Text text = GetComponent<Text>();
		
		if (text != null)
		{
			string message = "";
			// Default is transparent, so success leaves nothing visible.
			Color background = default;

			if (status.Category != Status.EnumCategory.Success)
			{
				message = status.Message;
				// Alpha is dropped, so the message always shows fully opaque.
				background = new Color(status.Background.r, status.Background.g, status.Background.b);
			}
			
			text.text = message;
			text.color = background;
		}
	}
	
	#endregion
}
