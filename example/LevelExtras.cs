using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

// What the generic level holds besides its ground and hazards (LevelScene's layout: floor top y = -2 from the
// enclosure to x = 6, the ledge x -6..-1):
//   - a wolf on its own ledge past the floor's far end (x 8.5..14, top 0, above the water and lava), reached by a
//     Jump given a little before the exit; jumps given further back fly under it into the water. It stands at the
//     ledge's far end with its back to the sheep: one landing walks up to it, sees it, runs back and waits on the
//     ledge before the wolf turns to walk its rounds;
//   - a cage hanging above the floor between the enclosure and the ledge: a sheep floating up in a bubble, or
//     dropped onto it, hits it; broken, it frees the sheep it held;
//   - an unknown zone on the floor the sheep walk through: the first one in reveals its sign.
public static class LevelExtras {
    public const float WolfLedgeLeft = 8.5f, WolfLedgeRight = 14, WolfLedgeTop = 0, WolfX = 13.5f;
    public const float CageX = -9, CageY = 4, CageSize = 1.2f, ZoneX = -7;

    public static void Add() {
        var gm = GameManager.FindGameManagerObject();
        var ledge = Make.Object("WolfLedge", null, (WolfLedgeLeft + WolfLedgeRight) / 2, WolfLedgeTop - 0.15f, "Untagged", "Terrain");
        Make.Sprite(ledge, WolfLedgeRight - WolfLedgeLeft, 0.3f, -10);
        Make.Box(ledge, WolfLedgeRight - WolfLedgeLeft, 0.3f);

        // The wolf waits with its back to the way sheep come, walks a round after 40 seconds.
        var wolf = Object.Instantiate(gm.waitingWolfPrefab);
        wolf.name = "Wolf";
        wolf.transform.position = new Vector3(WolfX, WolfLedgeTop + EnemyPrefabs.WolfHeight / 2, 0);
        wolf.GetComponent<WaitingWolfController>().secondsBeforeWalking = 40;

        Cage(gm);

        var zone = Make.Object("UnknownZone", null, ZoneX, -1.4f);
        Make.Box(zone, 0.6f, 1.2f, true);
        var sign = Make.Object("UnknownZoneSign", zone.transform, 0, 1.4f);
        Make.Sprite(sign, 0.4f, 0.6f, -5);
        sign.SetActive(false);
        var unknown = Make.Add<UnknownZoneController>(zone, u => u.OnTriggerEnter = new[] { new EventTrigger.TriggerEvent() });
        unknown.OnTriggerEnter[0].AddListener(data => sign.SetActive(true));
    }

    // The cage: each hit shows the impact where it was hit and shakes it; at the last one it breaks open and the
    // sheep it held falls out.
    static void Cage(GameManager gm) {
        var cage = Make.Object("Cage", null, CageX, CageY, "Untagged", "Terrain");
        Make.Sprite(cage, CageSize, CageSize, -4);
        Make.Box(cage, CageSize, CageSize);
        var impact = Make.Object("CageImpact", cage.transform);
        Make.Sprite(impact, 0.5f, 0.5f, 30);
        impact.SetActive(false);
        var controller = Make.Add<CageController>(cage, c => {
            c.NbHitToBreak = 3;
            c.ToActivateOnHit = impact;
            c.OnCageHit = new[] { new EventTrigger.TriggerEvent() };
            c.OnCageBroke = new[] { new EventTrigger.TriggerEvent() };
        });
        controller.OnCageHit[0].AddListener(data => cage.transform.DOShakePosition(0.2f, 0.1f));
        controller.OnCageBroke[0].AddListener(data => {
            cage.SetActive(false);
            gm.ShowEffect("puff", cage.transform.position);
            gm.CreateSheep("falling", cage.transform.position, 1, Quaternion.identity);
        });
    }
}
