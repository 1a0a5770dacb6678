/*
 * Show and hide both run as DOTween sequences held in the single openSequence field. isShown flips
 * as soon as an animation starts, but isAnimating clears only in the sequence's OnComplete, so
 * calls made during an animation are dropped, not queued. SetUpdate(true) makes the sequences
 * ignore Time.timeScale, so they still play while the game is paused.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Slides a panel up from below the canvas and pops its direct children in one by one; Initialize
/// runs once on Awake, before ShowPanel or HidePanel.
/// </summary>
public class PanelShower : MonoBehaviour
{
    [SerializeField] private RectTransform panel;
    
    private float animationDuration = 0.8f;
    private float overshootAmount = 1.2f;
    private float itemDelayIncrement = 0.05f;
    
    public UnityEvent onPanelShow;
    public UnityEvent onPanelHide;
    
    private Sequence openSequence;
    private List<RectTransform> menuItems = new List<RectTransform>();
    /// <summary>
    /// Each child's scale is recorded before it is shrunk to zero. ShowPanel grows the children
    /// back to these values.
    /// </summary>
    private Dictionary<RectTransform, Vector3> originalScales = new Dictionary<RectTransform, Vector3>();
    
    private Vector2 hiddenPosition;
    private Vector2 visiblePosition;
    private Vector2 panelStartPosition;
    
    private bool isShown = false;
    private bool isAnimating = false;
    
    private void Awake() => Initialize();

    public void Initialize()
    {
        panelStartPosition = panel.anchoredPosition;
        
        CalculatePositions();
        
        isShown = false;
        isAnimating = false;

        // Only children that have a RectTransform are collected, in hierarchy order, and that
        // order sets the order in which they pop in.
        foreach (Transform child in panel)
        {
            RectTransform t = child.GetComponent<RectTransform>();
            if (t != null)
            {
                menuItems.Add(t);
                originalScales[t] = t.localScale;
                t.localScale = Vector3.zero;
            }
        }

        panel.anchoredPosition = hiddenPosition;
    }
    
    private void CalculatePositions()
    {
        // The Canvas is looked up on this same GameObject. If there is none, both positions stay
        // at Vector2.zero.
        Canvas canvas = GetComponent<Canvas>();
        if (canvas != null)
        {
            float canvasHeight = canvas.GetComponent<RectTransform>().rect.height;
            visiblePosition = panelStartPosition;
            // For a canvas 1080 high and a panel 400 high, the hidden y is -540 - 400 = -940.
            hiddenPosition = new Vector2(panelStartPosition.x, -canvasHeight/2 - panel.rect.height);
        }
    }
    
    public void ShowPanel()
    {
        if (isAnimating || isShown)
            return;
            
        isAnimating = true;
        isShown = true;
        
        // Kill drops the previous sequence before the field is replaced.
        openSequence?.Kill();
        openSequence = DOTween.Sequence();
        
        panel.anchoredPosition = hiddenPosition;
        
        openSequence.Append(panel.DOAnchorPos(visiblePosition, animationDuration)
            .SetEase(Ease.OutBack, overshootAmount));
        
        for (int i = 0; i < menuItems.Count; i++)
        {
            RectTransform item = menuItems[i];
            if (item != null)
            {
                item.localScale = Vector3.zero;
                Vector3 targetScale = originalScales[item];
                // The loop variable is copied because C# for-loop closures share a single i.
                // Without the copy, every callback would read the final index.
                int index = i;
                
                // Each item starts at 0.24 s + i × 0.05 s and grows for 0.56 s. For example, item
                // 3 runs from 0.39 s to 0.95 s, while the panel slide takes 0.8 s.
                openSequence.Insert(animationDuration * 0.3f + i * itemDelayIncrement,
                    item.DOScale(targetScale, animationDuration * 0.7f)
                        .SetEase(Ease.OutBack, overshootAmount)
                        .OnStart(() => {
                            Button button = menuItems[index].GetComponent<Button>();
                            if (button != null)
                            {
                                button.interactable = false;
                            }
                        })
                        .OnComplete(() => {
                            Button button = menuItems[index].GetComponent<Button>();
                            if (button != null)
                            {
                                button.interactable = true;
                            }
                        }));
            }
        }

        openSequence.SetUpdate(true)
            .OnComplete(() => 
            {
                isAnimating = false;
                onPanelShow?.Invoke();
            })
            .Play();
    }

    public void HidePanel()
    {
        if (isAnimating || !isShown)
            return;
            
        isAnimating = true;
        isShown = false;
        
        openSequence?.Kill();
        openSequence = DOTween.Sequence();
        
        // All buttons are disabled immediately, so nothing can be clicked during the hide.
        foreach (RectTransform item in menuItems)
        {
            if (item != null)
            {
                Button button = item.GetComponent<Button>();
                if (button != null)
                {
                    button.interactable = false;
                }
            }
        }
        
        for (int i = menuItems.Count - 1; i >= 0; i--)
        {
            RectTransform item = menuItems[i];
            if (item != null)
            {
                // Every item is inserted at time 0, so they all shrink together over 0.4 s
                // whatever the loop order.
                openSequence.Insert(0f,
                    item.DOScale(Vector3.zero, animationDuration * 0.5f)
                        .SetEase(Ease.InBack));
            }
        }
        
        // Append places the slide after the longest tween so far. It starts at 0.4 s and lasts
        // 0.48 s, or starts at 0 when there are no items.
        openSequence.Append(panel.DOAnchorPos(hiddenPosition, animationDuration * 0.6f)
            .SetEase(Ease.InBack));
        
        openSequence.SetUpdate(true)
            .OnComplete(() => 
            {
                isAnimating = false;
                onPanelHide?.Invoke();
            })
            .Play();
    }
    
    public void SwitchPanel()
    {
        if (isAnimating)
            return;
            
        // The direction is chosen only by isShown. The isAnimating check above keeps a toggle from
        // landing mid-animation.
        if (isShown) HidePanel();
        else ShowPanel();
    }

    private void OnDestroy()
    {
        openSequence?.Kill();
    }
}
