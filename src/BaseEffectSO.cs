/*
 * Holds the display data every effect asset shares (icon, label, description) and the
 * isCanBeMoreThanOne flag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BaseEffectSO", menuName = "Effects/BaseEffectSO")]
public abstract class BaseEffectSO : ScriptableObject
{
    public Sprite sprite;
    public string label;
    public string description;

    public bool isCanBeMoreThanOne;
}
