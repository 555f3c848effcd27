// Stand-in for retinaPro, which sizes NGUI's widgets to the screen's pixels. There is no renderer
// here, so a refresh changes nothing.
using UnityEngine;

public class retinaProUtil
{
	public static retinaProUtil sharedInstance = new retinaProUtil();

	public void refreshAllWidgetsPixelPerfect(GameObject root)
	{
	}
}
