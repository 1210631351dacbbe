using UnityEngine;

public class TextureTools
{
// Simple texture resampling/filtering/cropping:
// * _source - Texture to resample; must be readable,
// * targetWidth, targetHeight - Desired texture size in pixels,
// * _bilinear - Whether to use bilinear filtering or point filtering; 
//   Point filtering is a little bit faster, but resulting texture looks more blocky.

public static Texture2D ResampleAndCrop(Texture2D source, int targetWidth, int targetHeight, bool bilinear, bool yCropBottom = false) {
	int sourceWidth = source.width;
	int sourceHeight = source.height;
	float sourceAspect = (float)sourceWidth / sourceHeight;
	float targetAspect = (float)targetWidth / targetHeight;
	int xOffset = 0;
	int yOffset = 0;
	float factor = 1;
	// e.g. source 2000x1000 (aspect 2) into 500x500: factor 0.5, xOffset = (2000 - 1000) * 0.5 =
	// 500, so the centre is kept.
	if (sourceAspect > targetAspect) {                                // crop width
		factor = (float)targetHeight / sourceHeight;
		xOffset = (int)((sourceWidth - sourceHeight * targetAspect) * 0.5f);
	} else {                                                          // crop height
		factor = (float)targetWidth / sourceWidth;
		if (yCropBottom) {
			// GetPixels32 starts at the bottom row, so offset 0 keeps the bottom and cuts the top.
			yOffset = 0;    // push up as little as we need
		} else {
			// pushes way too far up for our UI (ie: we want the bottom left corner)
			yOffset = (int)((sourceHeight - sourceWidth / targetAspect) * 0.5f);    // center
		}
	}
	Color32[] data = source.GetPixels32();
	Color32[] target = new Color32[targetWidth * targetHeight];
	for (int y = 0; y<targetHeight; y++)
	{
		if (bilinear)
		{
			for (int x = 0;x<targetWidth;x++)
			{
				// x / factor maps a target pixel back into the source; clamping keeps every index
				// inside the source array.
				Vector2 sourcePos = new Vector2(Mathf.Clamp(xOffset + x / factor, 0, sourceWidth - 1),Mathf.Clamp(yOffset + y / factor, 0, sourceHeight - 1));
				Color32 tl = data[Mathf.FloorToInt(sourcePos.x) + sourceWidth * Mathf.FloorToInt(sourcePos.y)];
				Color32 tr = data[Mathf.FloorToInt(sourcePos.x) + sourceWidth * Mathf.CeilToInt(sourcePos.y)];
				Color32 bl = data[Mathf.CeilToInt(sourcePos.x) + sourceWidth * Mathf.FloorToInt(sourcePos.y)];
				Color32 br = data[Mathf.CeilToInt(sourcePos.x) + sourceWidth * Mathf.CeilToInt(sourcePos.y)];
				Vector2 valueRepetition = new Vector2(Mathf.Repeat(sourcePos.x, 1), Mathf.Repeat(sourcePos.y, 1));
				// Color32 values are blended as Color and converted back when stored.
				target[x + y * targetWidth] = Color.Lerp(Color.Lerp(tl, tr, valueRepetition.y), Color.Lerp(bl, br, valueRepetition.y), valueRepetition.x);
			}
		}
		else
		{
			for (int x=0;x<targetWidth;x++)
			{
				Vector2 sourcePos = new Vector2(Mathf.Clamp(xOffset + x / factor, 0, sourceWidth - 1), Mathf.Clamp(yOffset + y / factor, 0, sourceHeight - 1));
				Color32 nearestPixel = data[(int)sourcePos.x + sourceWidth * (int)sourcePos.y];
				target[x + y * targetWidth] = nearestPixel;
			}
		}
	}
	// create tex + done
	Texture2D output = new Texture2D(targetWidth, targetHeight);
	output.SetPixels32(target);
	// Apply(true) also builds mipmaps.
	output.Apply(true);
	return output;
}

}
