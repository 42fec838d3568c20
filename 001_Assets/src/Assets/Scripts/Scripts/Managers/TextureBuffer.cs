/*
 * Keeps a fixed ring of 1x1 textures, all created up front, and hands them out in turn for reuse.
 * Dispose destroys every texture.
 */
using UnityEngine;

public class TextureBuffer
{
    private Texture2D[] buffer;
    private int bufferIndex = 0;

    public TextureBuffer(int numberOfTextures, TextureFormat format, bool isMipmaps)
    {
        buffer = new Texture2D[numberOfTextures];
      for(int i = 0; i < buffer.Length; i++)
      {
        buffer[i] = new Texture2D(1, 1, format, isMipmaps);
      }
    }

  public Texture2D FreeTexture
  {
    get
    {
      Texture2D tr = buffer[bufferIndex];
      bufferIndex++;
      // After the last texture it wraps to the first, so each texture is handed out again every
      // numberOfTextures reads.
      if(bufferIndex >= buffer.Length)
      {
        bufferIndex = 0;
      }

      return tr;
    }
  }

  public void Dispose()
  {
    bufferIndex = 0;
    for(int i = 0; i < buffer.Length; i++)
    {
      GameObject.Destroy(buffer[i]);
    }
    buffer = null;
  }
}
