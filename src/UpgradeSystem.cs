/*
 * Upgrade choice screen worked with a virtual cursor: StartChoose deals three random effects onto
 * the cards and subscribes to cursor input, and clicks are raycast through the UI. Choosing an
 * effect either applies it at once or, for a button effect, first asks which button to bind it to.
 * Applying sets IsChooseEnded, heals the player, raises OnUsed and returns the camera and input to
 * normal play.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradeSystem : MonoBehaviour
{
    [SerializeField]
    private float returnSpeed = 1;

    [SerializeField]
    private UpgradeCard concreteCard;

    public UpgradeCard[] cards;
    [SerializeField]
    private Image[] buttonPanels;
    [SerializeField]
    private GameObject[] isSelectPanels;

    [SerializeField]
    private GameObject baseFace;
    [SerializeField]
    private GameObject selectButtonFace;

    [SerializeField]
    private RectTransform cursor;
    [SerializeField]
    private float sens = 1f;
    /// <summary>
    /// Three slots, so cards needs at least three entries.
    /// </summary>
    private BaseEffectSO[] _effects = new BaseEffectSO[3];
    [SerializeField]
    private Camera cam;

    private ButtonForEffect _selectedButton;
    private ActiveEffectSO _selectedActive;
    private int selectedUpgrade = -1;
    private Vector2 pos = Vector2.zero;

    public bool IsChooseEnded { get; private set; } = false;

    public event System.Action OnUsed;


    public void StartChoose()
    {
        

        for (int i = 0; i < _effects.Length; i++)
        {
            var repo = ServiceLocator.Instance.GetService<UpgradeRepository>();
            // Draws are independent, so the same effect can appear on more than one card.
            _effects[i] = repo.GetRandomEffect();


            cards[i].LoadEffect(_effects[i]);
        }

        var ic = ServiceLocator.Instance.GetService<InputController>();
        ic.OnMoveCursor += MoveCursor;
        ic.OnUseCursor += UseCursor;

        for (int i = 0; i < isSelectPanels.Length; i++)
            isSelectPanels[i].SetActive(i == (int)_selectedButton);
        selectButtonFace.SetActive(false);
        baseFace.SetActive(false);
    }

    private void UseCursor(bool isDown)
    {
        if (isDown)
        {
            var data = new PointerEventData(EventSystem.current);
            // The cursor lives in UI space; converting through cam gives the screen point the
            // EventSystem raycasts from.
            data.position = RectTransformUtility.WorldToScreenPoint(cam, cursor.position);
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, results);
            Debug.Log($"{results.Count}");
            foreach (var item in results)
            {
                // Every hit with a click handler gets the click, not only the topmost one.
                if (item.gameObject.GetComponent<IPointerClickHandler>() != null)
                {
                    ExecuteEvents.Execute(item.gameObject, data, ExecuteEvents.pointerClickHandler);
                }
            }
        }
    }

    private void MoveCursor(Vector2 delta)
    {
        pos += delta * sens;
        // Keeps the cursor within 256 units of its anchor: at x 250 with delta 10 and sens 1, it
        // stops at 256.
        pos.x = Mathf.Clamp(pos.x, -256, 256);
        pos.y = Mathf.Clamp(pos.y, -256, 256);
        cursor.anchoredPosition = pos;
    }

    public void SelectedUpgrade(int upgradeID)
    {
        // -1 means nothing is chosen, and OnUseUpgrade then does nothing.
        selectedUpgrade = upgradeID;
        UpdateUpgradeCards();
    }

    public void UpdateUpgradeCards()
    {
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i].Select(i == selectedUpgrade);
        }
    }

    public void SelectButton(int button)
    {
        for (int i = 0; i < isSelectPanels.Length; i++)
        {
            isSelectPanels[i].SetActive(i == button);
        }
        _selectedButton = (ButtonForEffect)button;
    }

    public void OnUseUpgrade()
    {
        if (selectedUpgrade != -1)
        {
            // Button effects need a second step: the chosen effect is shown on concreteCard and
            // each panel shows the effect already bound to that button, then
            // InjectActiveUpgradeOnButton binds the choice to _selectedButton.
            if(_effects[selectedUpgrade] is ActiveEffectSO ac && ac.effectType == EffectType.ButtonEffect)
            {
                _selectedActive = ac;
                selectButtonFace.SetActive(true);
                concreteCard.LoadEffect(_effects[selectedUpgrade]);

                foreach(var buttonEffect in ServiceLocator.Instance.GetService<Player>().PlayerChar.EffectListController.GetButtonEffects())
                    buttonPanels[(int)buttonEffect.buttonForEffect].sprite = buttonEffect.effect.sprite;
            }
            else
                InjectUpgrade();
        }
    }

    public void InjectActiveUpgradeOnButton()
    {
        Debug.Log($"Upgrade Used - {selectedUpgrade}");
        IsChooseEnded = true;
        var pc = ServiceLocator.Instance.GetService<Player>().PlayerChar;

        pc.EffectListController.AddEffectWithButton(_selectedActive, _selectedButton);
        // Both apply paths heal the player by 1000.
        pc.Heal(1000);

        // UpgradePCInteract listens here to mark the location's upgrade as used.
        OnUsed?.Invoke();
        CloseUpgradeMenu();
    }

    public void InjectUpgrade()
    {
        Debug.Log($"Upgrade Used - {selectedUpgrade}");
        IsChooseEnded = true;
        var pc = ServiceLocator.Instance.GetService<Player>().PlayerChar;

        pc.EffectListController.AddEffect(_effects[selectedUpgrade]);
        pc.Heal(1000);

        OnUsed?.Invoke();
        CloseUpgradeMenu();
    }

    public void CloseUpgradeMenu()
    {
        baseFace.SetActive(true);

        var input = ServiceLocator.Instance.GetService<InputController>();
        input.OnMoveCursor -= MoveCursor;
        input.OnUseCursor -= UseCursor;
        input.StopUpgradeSystemControl();

        var camTransform = Camera.main.transform;

        // Eases the camera back to zero local offset and rotation under its parent, and game
        // control returns only after that tween ends.
        DOTween.Sequence()
            .Append(camTransform.DOLocalMove(Vector3.zero, returnSpeed))
            .Join(camTransform.DOLocalRotateQuaternion(Quaternion.identity, returnSpeed))
            .AppendCallback(() => input.StartGameControl());
    }
}
