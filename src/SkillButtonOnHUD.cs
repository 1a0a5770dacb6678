/*
 * Shows an active effect's sprite in a HUD slot. Every frame after LoadEffect, it copies the
 * effect's rollbackPercent into the overlay image's fillAmount to show the cooldown.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SkillButtonOnHUD : MonoBehaviour {
    
    [SerializeField] private Image skillSprite;
    [SerializeField] private Image skillRecoil;
    private ActiveEffectOnButton _effectOnButton;


    private void Update() {
        if(_effectOnButton != null)
        {
            skillRecoil.fillAmount = _effectOnButton.rollbackPercent;
        }
    }

    public void LoadEffect(ActiveEffectOnButton effectOnButton){
        _effectOnButton = effectOnButton;
        // The sprite object is activated only once an effect is loaded, and the same sprite is
        // used for the cooldown overlay.
        skillSprite.gameObject.SetActive(true);
        skillSprite.sprite = effectOnButton.effect.sprite;
        skillRecoil.sprite = effectOnButton.effect.sprite;
    }

}
