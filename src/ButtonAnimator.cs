/*
 * Gives each Button under this object that is active at Start a press and hover scale tween, and
 * makes its click action wait for the release tween. Both setup methods add entries to one shared
 * EventTrigger per button, creating it only if absent. Pointer down shrinks the button, a click
 * restores its size and then fires the saved click event, and pointer enter and exit grow and
 * restore it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class ButtonAnimator : MonoBehaviour
{
    private void Start()
    {
        // Runs once and skips inactive objects, so buttons added later or inactive now get no
        // animations.
        var buttons = GetComponentsInChildren<Button>();
        foreach (var button in buttons)
        {
            AddPressAnimationToButton(button);
            AddHoverAnimationToButton(button);
        }
    }

    /// <summary>
    /// The click action fires on a click of an interactable button, once the release animation
    /// completes. This means the normal Button click path no longer runs it.
    /// </summary>
    private void AddPressAnimationToButton(Button button)
    {
        // Сохраняем оригинальное действие на клик
        var originalOnClick = button.onClick;

        // Заменяем обработчик клика пустым событием
        button.onClick = new Button.ButtonClickedEvent();

        EventTrigger trigger = button.gameObject.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = button.gameObject.AddComponent<EventTrigger>();
        }

        // Listeners added to button.onClick after this point land on the empty replacement event
        // and run at once through the normal Button path, without waiting for the tween.
        EventTrigger.Entry pressEntry = new EventTrigger.Entry();
        pressEntry.eventID = EventTriggerType.PointerDown;
        pressEntry.callback.AddListener((data) => { OnButtonPress(button); });
        trigger.triggers.Add(pressEntry);

        EventTrigger.Entry releaseEntry = new EventTrigger.Entry();
        releaseEntry.eventID = EventTriggerType.PointerClick;
        // Interactable is read when the click arrives, not when the tween ends; a non-interactable
        // button still scales back to full size but fires nothing.
        releaseEntry.callback.AddListener((data) => { OnButtonRelease(button, button.interactable ? originalOnClick : null); });
        trigger.triggers.Add(releaseEntry);
    }

    private void AddHoverAnimationToButton(Button button)
    {
        EventTrigger trigger = button.gameObject.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = button.gameObject.AddComponent<EventTrigger>();
        }

        EventTrigger.Entry hoverEnterEntry = new EventTrigger.Entry();
        hoverEnterEntry.eventID = EventTriggerType.PointerEnter;
        hoverEnterEntry.callback.AddListener((data) => { OnButtonHoverEnter(button); });
        trigger.triggers.Add(hoverEnterEntry);

        EventTrigger.Entry hoverExitEntry = new EventTrigger.Entry();
        hoverExitEntry.eventID = EventTriggerType.PointerExit;
        hoverExitEntry.callback.AddListener((data) => { OnButtonHoverExit(button); });
        trigger.triggers.Add(hoverExitEntry);
    }

    /// <summary>
    /// Tweens to 90 percent in 0.1 s; SetUpdate(true) runs it, like the other three tweens, on
    /// unscaled time, so it still plays while Time.timeScale is zero.
    /// </summary>
    private void OnButtonPress(Button button)
    {
        // Анимация нажатия кнопки (уменьшение размера)
        button.transform.DOScale(0.9f, 0.1f).SetEase(Ease.OutQuad).SetUpdate(true);
    }

    private void OnButtonRelease(Button button, UnityEvent onReleaseAction = null)
    {
        // Анимация отпускания кнопки
        button.transform.DOScale(1f, 0.1f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            if (onReleaseAction != null)
            {
                onReleaseAction.Invoke();
            }
        }).SetUpdate(true);
    }

    /// <summary>
    /// Hover grows the button to 110 percent over 0.2 s, and exit returns it to normal size.
    /// </summary>
    private void OnButtonHoverEnter(Button button)
    {
        // Анимация при наведении на кнопку (увеличение размера)
        button.transform.DOScale(1.1f, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true);
    }

    private void OnButtonHoverExit(Button button)
    {
        // Анимация при уходе курсора с кнопки
        button.transform.DOScale(1f, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true);
    }
}
