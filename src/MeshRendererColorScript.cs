/*
 * Drives a MeshRenderer's material colour, setting it at once or tweening it with DOTween. While
 * isLightOn is true the default colour property is used, otherwise the shader property named by
 * MAIN_COLOR. Blink fades to a colour and, when that tween completes, BlinkBack returns to the
 * colour saved in oldColor. FadeToColor and Blink kill any running tween on the material first, so
 * tweens don't stack.
 */
using UnityEngine;
using DG.Tweening;

public class MeshRendererColorScript : MonoBehaviour {

	public Color32 color;
	public Color32 colorChecked;
	Color32 oldColor;
	MeshRenderer meshRenderer;
	public bool colorize = true;

    private const string MAIN_COLOR = "_MainColor";

    Color32 originalColor;
    bool isLightOn = true;


    void Awake()
    {
        // Cached once here; SetColor, Blink and FadeOut use it without a null check, while
        // FadeToColor and BlinkBack check it.
        meshRenderer = transform.GetComponent<MeshRenderer> ();

		if (colorize) {
			SetColor (color);
		}
    }

	public void SetColor (Color32 newColor)
    {
        if (isLightOn)
        {
            meshRenderer.material.color = newColor;
        }
            
        else
        meshRenderer.material.SetColor (MAIN_COLOR,newColor);
        
        

        originalColor = newColor;
    }

    public void FadeToColor(Color32 newColor, bool isSelected)
    {
        if (meshRenderer != null && meshRenderer.material != null)
        {
            DG.Tweening.DOTween.Kill(meshRenderer.material);
            if (isLightOn)
            {
                meshRenderer.material.DOColor(newColor, 0.1f);
            }
            else
            {
                meshRenderer.material.DOColor(newColor, MAIN_COLOR, 0.1f);
            }

        }
    }


    /// <summary>
    /// Averages the colours component by component, alpha included, e.g. (1,0,0,1) and (0,0,1,1)
    /// give (0.5,0,0.5,1); with no arguments the division gives NaN components.
    /// </summary>
    public static Color CombineColors(params Color[] aColors)
    {
        Color comb = new Color(0f, 0f, 0f, 0f);
        foreach (Color col in aColors)
        {
            comb += col;
        }
        comb /= aColors.Length;
        return comb;
    }

    public void Blink (Color32 newColor)
	{
        DG.Tweening.DOTween.Kill(meshRenderer.material);
        if (isLightOn)
        {
            // Saved before the tween starts so BlinkBack can return to the pre-blink colour.
            oldColor = meshRenderer.material.color;
            meshRenderer.material.DOColor(newColor, 0.05f).OnComplete(BlinkBack);
        }
        else
        {
            oldColor = meshRenderer.material.GetColor(MAIN_COLOR);
            meshRenderer.material.DOColor(newColor, MAIN_COLOR, 0.05f).OnComplete(BlinkBack);
        }
    }

    public void FadeOut()
    {
        Color newColor = ColorHelper.hexToColor(ColorConfig.Voxel.TRANSPARENT);
        meshRenderer.material.DOColor(newColor, 0.2f);
    }

	void BlinkBack ()
	{
		if (meshRenderer != null) {
            if (isLightOn)
            {
                meshRenderer.material.DOColor(oldColor, 0.1f);
            }
            else
            {
                meshRenderer.material.DOColor(oldColor, MAIN_COLOR, 0.1f);
            }
        } 

	}
}
