/*
 * Sets every pixel of a texture to one color, then uploads the result.
 */
using UnityEngine;

public static class Texture2DExtensions {



  public static void SetColor(this Texture2D tex2, Color32 color) {
      var pixels = tex2.GetPixels32();

      for(var i = 0; i < pixels.Length; i++) {
	  pixels[i] = color;
      }

      tex2.SetPixels32(pixels);
      // Sends the edited pixels to the GPU so rendering shows them.
      tex2.Apply();
  }
}
