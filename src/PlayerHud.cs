/*
 * Mirrors the linked Character's health in the text and slider, and loads button-bound active
 * effects into the skill slots. The character's events are subscribed in OnEnable and removed in
 * OnDisable. Start sets the slider's initial range and value.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class PlayerHud : MonoBehaviour 
{
    [SerializeField] private TMP_Text hpText;
    [SerializeField] private Slider hpBar;
    [SerializeField] private SkillButtonOnHUD[] skills;
    [SerializeField] private Character player;
    [SerializeField] private EffectListController effects;

 
    private void Start() {
        hpBar.maxValue = player.MaxHealth;
        hpBar.value = player.CurrentHealth;
    }
    private void OnEnable(){
        player.EffectListController.OnGetActiveButtonEffects += OnGetButtonSkill;
        player.OnGetDamage += OnGetDamage;
        player.OnDeath += OnDeath;
        player.OnHeal += OnHeal;
    }
    private void OnDisable() {
        player.EffectListController.OnGetActiveButtonEffects -= OnGetButtonSkill;
        player.OnGetDamage -= OnGetDamage;
        player.OnDeath -= OnDeath;
        player.OnHeal -= OnHeal;
    }
    private void OnGetButtonSkill(){
        foreach(var ef in player.EffectListController.GetButtonEffects()){
            Debug.Log(ef);
            // The enum value is used as the array index, so every buttonForEffect value must map
            // to an entry in skills.
            skills[(int) ef.buttonForEffect].LoadEffect(ef);
        }
    }
    private void OnHeal(int value){
        hpText.text = $"{player.CurrentHealth}/{player.MaxHealth}";

        // maxValue is refreshed here too, so a changed MaxHealth shows up after the next heal or
        // hit.
        hpBar.maxValue = player.MaxHealth;
        hpBar.value = player.CurrentHealth;
    }
    private void OnGetDamage(int damage, Character sender){
        hpText.text = $"{player.CurrentHealth}/{player.MaxHealth}";
        
        hpBar.maxValue = player.MaxHealth;
        hpBar.value = player.CurrentHealth;
    }

    private void OnDeath(Character sender){
        // The display is forced to zero instead of reading CurrentHealth.
        hpText.text = $"0/{player.MaxHealth}";

        hpBar.value = 0;
    }



}
