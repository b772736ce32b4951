/*
 * Shows a counter as number sprites on one or more signs. Start shows 0 on the first sign only.
 * IncrementSign and ResetSign change the count, then put the same clamped sprite on every assigned
 * sign and enable them all.
 */
using UnityEngine;

public class SignUIManager : MonoBehaviour
{
    [Header("看板のSpriteRendererを複数設定")]
    [SerializeField] private SpriteRenderer[] signRenderers;

    [Header("0～8までの数字スプライト")]
    [SerializeField] private Sprite[] numberSprites; 

    private int currentNumber = 0;

    public int CurrentNumber => currentNumber;

    void Start()
    {
        InitializeSigns();
    }

    void InitializeSigns()
    {
        for (int i = 0; i < signRenderers.Length; i++)
        {
            if (signRenderers[i] != null)
            {
                if (i == 0)
                {
                    signRenderers[i].sprite = numberSprites[0];
                    signRenderers[i].enabled = true;
                }
                else
                {
                    signRenderers[i].enabled = false;
                }
            }
        }
    }

    public void IncrementSign()
    {
        currentNumber++;
        UpdateSigns();
    }

    public void ResetSign()
    {
        currentNumber = 0;
        UpdateSigns();
    }

    void UpdateSigns()
    {
        // The count can run past the sprite array, so the index is clamped. With 9 sprites, a
        // count of 12 still shows sprite 8.
        int clampedNumber = Mathf.Clamp(currentNumber, 0, numberSprites.Length - 1);

        foreach (var renderer in signRenderers)
        {
            if (renderer != null)
            {
                renderer.sprite = numberSprites[clampedNumber];
                renderer.enabled = true; 
            }
        }
    }
}
