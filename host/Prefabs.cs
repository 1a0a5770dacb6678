// Unity's part, host side: prefabs, those the code loads from Resources and those scenes hand on.
using CamInteractions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using static Build;

public class GamePrefabs
{
    public LocationLoaderCell Cell;
    public GameObject ClosedDoor, Debris;
    public DoorDestroyLogic BreakableDoor;

    public GamePrefabs(GameAssets assets)
    {
        Engine.Prefab(() =>
        {
            var fader = Ui("Fader", null, new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(Screen.width, Screen.height));
            var img = fader.gameObject.AddComponent<Image>();
            img.color = Color.black;
            var mat = new Material(Shader.Find("UI/Fader"));
            mat.SetFloat("_FadeCof", -1f);
            Add<Fader>(fader.gameObject, ("img", img), ("mat", mat), ("fadeSpeed", 1f));
            Engine.RegisterResource("Fader", fader.gameObject);

            var audio = Obj("EffectAudio");
            Add<AudioController>(audio, ("audioSource", audio.AddComponent<AudioSource>()));
            Engine.RegisterResource("EffectAudio", audio);

            foreach (var name in new[] { "BoomEffect", "GetDamageEffect", "DeathEffect", "SpitBoom" })
            {
                var fx = Obj(name);
                fx.AddComponent<VisualEffect>();
                Add<DeleteResourceAfterTime>(fx, ("timeToDestroy", 2f));
                Engine.RegisterResource(name, fx);
            }
            var spit = Obj("Spit");
            spit.AddComponent<SphereCollider>().radius = 0.1f;
            spit.GetComponent<SphereCollider>().isTrigger = true;
            Engine.RegisterResource("Spit", spit);

            var cell = Ui("Cell", null, Vector2.zero, new Vector2(40, 40));
            var images = new (string field, string name, bool active)[]
            {
                ("room", "Room", true), ("player", "Player", false), ("HasFWD", "FWD", false), ("HasBWD", "BWD", false),
                ("HasLFT", "LFT", false), ("HasRGT", "RGT", false),
            };
            Cell = cell.gameObject.AddComponent<LocationLoaderCell>();
            foreach (var (field, name, active) in images)
            {
                var i = Image(name, cell, Vector2.zero, new Vector2(40, 40), active);
                if (name == "Room") i.color = new Color(0.5f, 0.5f, 0.5f);
                Set(Cell, field, i);
            }

            ClosedDoor = Obj("ClosedDoor");
            Box(ClosedDoor, new Vector3(3, 3, 0.5f));

            Debris = Obj("DoorDebris");
            Add<DestroyDoorElementFromTime>(Debris);

            var door = Obj("BreakableDoor");
            Box(door, new Vector3(3, 3, 0.5f));
            var doorEffects = Add<EffectListController>(door, ("baseEffects", new BaseEffectSO[] { assets.DoorStats }));
            var doorChar = Add<Character>(door, ("effectController", doorEffects));
            BreakableDoor = Add<DoorDestroyLogic>(door, ("clip", Clip("door", 1f)), ("door", doorChar), ("destroyDoorPref", Debris));
            return 0;
        });
    }
}
