// Stand-in for NGUI: the widgets and simple controls. Nothing is drawn; each one only keeps the
// state the game sets and reads (alpha, size, text, sprite, texture, slider/toggle values, depth).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
	public int width = 100;
	public int height = 100;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public int depth;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIScrollBar : MonoBehaviour
{
	public float value;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIToggle : MonoBehaviour
{
	public bool value;

	// A click flips the state, unless the component is disabled.
	void OnClick()
	{
		if (enabled) value = !value;
	}
}
