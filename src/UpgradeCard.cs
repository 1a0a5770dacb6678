/*
 * UI card showing one effect's sprite, label and description; it slides by offsetWhenClick from
 * its starting anchored position when selected and back when not.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCard : MonoBehaviour
{
    [SerializeField]
    private Image sprite;
    [SerializeField]
    private TMP_Text effectName;
    [SerializeField]
    private TMP_Text description;

    [SerializeField]
    private float duration;
    [SerializeField]
    private Vector2 offsetWhenClick;

    private RectTransform rect;
    private Vector2 basePos;
    

    private void Start()
    {
        rect = GetComponent<RectTransform>();
        // The rest position is read once in Start; Select relies on it and on rect, so it must not
        // run before Start.
        basePos = rect.anchoredPosition;
    }

    public void LoadEffect(BaseEffectSO effect)
    {
        sprite.sprite = effect.sprite;
        effectName.text = effect.label;
        description.text = effect.description;
    }

    public void Select(bool isSelected)
    {
        if (isSelected) rect.DOAnchorPos(basePos + offsetWhenClick, duration);
        else rect.DOAnchorPos(basePos, duration);
    }
}
