/*
 * After the camera renders, draws a full-screen quad in pixel coordinates with pass 0 of clearMat,
 * and the push and pop leave the GL matrices as they were.
 */
using UnityEngine;

[System.Serializable]
public class ClearStencil : MonoBehaviour {
    public Material clearMat;

    public virtual void OnPostRender() {
		GL.PushMatrix();
		GL.LoadPixelMatrix();
		
		clearMat.SetPass(0);
		GL.Begin(GL.QUADS);
		
		// Clear the stencil buffer to zero
		GL.Vertex3(0, Screen.height, 0.0f);
		GL.Vertex3(Screen.width, Screen.height, 0.0f);		
		GL.Vertex3(Screen.width, 0.0f, 0.0f);
		GL.Vertex3(0.0f, 0.0f, 0.0f);
		
		GL.End();
		GL.PopMatrix();
    }
}
