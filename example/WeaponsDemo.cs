// The weapons kit's caller: builds its demo in code (a player, three gun prefabs, a wall and the
// WeaponSpawner) and does the part of the hand that holds the newest gun; wait and key are the Host's.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TELDATRA;
using TELDATRA.Demo;
using UnityEngine;

public class WeaponsDemo : Host
{
    /// <summary>
    /// The base gets no scene; Command hands it only wait and key, which never use the scene.
    /// </summary>
    public WeaponsDemo(TextWriter _output) : base(null, _output)
    {
        var player = new GameObject("Player");
        // The wall is on layer 8, a 4 by 1 box 3 units above the player's starting position at the
        // origin.
        var wall = new GameObject("wall") { layer = 8 };
        wall.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
        wall.transform.position = new Vector3(0, 3, 0);
        var spawner = new GameObject("WeaponSpawner").AddComponent<WeaponSpawner>();
        spawner.Player = player.transform;
        // Three gun prefabs, gun0 to gun2, for the spawner to use.
        spawner.WeaponPrefabs = Enumerable.Range(0, 3).Select(Gun).ToArray();
    }

    /// <summary>
    /// Each gun's children are made in the order barrel, muzzle, laser; Show looks them up by these
    /// names.
    /// </summary>
    static GameObject Gun(int index)
    {
        var gun = Engine.MakePrefab(new GameObject("gun" + index));
        gun.AddComponent<GunStock>();
        GameScene.Make("barrel", gun.transform, typeof(GunBarrelDelayedFire));
        GameScene.Make("muzzle", gun.transform, typeof(GunMuzzle));
        GameScene.Make("laser", gun.transform, typeof(GunLaserSight));
        return gun;
    }

    public override void Command(string line)
    {
        string word = line.Split(' ')[0];
        if (word == "wait" || word == "key")
        {
            base.Command(line);
            return;
        }
        output.WriteLine("> " + line);
        // Every command other than wait and key first gathers all GunStock objects and acts on the
        // last one returned. With no gun spawned, Last throws, even for show.
        var guns = Object.FindObjectsOfType(typeof(GunStock)).Select(g => ((Component)g).transform).ToArray();
        // The gun's own transform comes first, then its direct children; grandchildren are not
        // searched.
        var parts = Children(guns.Last()).Prepend(guns.Last());
        var components = parts.Select(p => p.GetComponent<GunComponent>()).Where(p => p);
        switch (word)
        {
            case "pickup": foreach (var part in components) part.OnPickup(); break;
            case "drop": foreach (var part in components) part.OnDrop(); break;
            case "fire":
                // fire calls OnFire on every GunBarrel part, then activates the muzzle child,
                // which Show reports as the flash. First throws if no part has a GunMuzzle.
                foreach (var barrel in parts.Select(p => p.GetComponent<GunBarrel>()).Where(p => p)) barrel.OnFire();
                parts.First(p => p.GetComponent<GunMuzzle>()).gameObject.SetActive(true);
                break;
            case "show": output.Write(Show(guns)); break;
            default: output.WriteLine("unknown command: " + word); break;
        }
    }

    /// <summary>Each spawned gun: where it is, its laser and the line's length, its flash, and a shot waiting.</summary>
    static string Show(Transform[] guns)
    {
        var text = new StringBuilder().AppendLine("[guns]");
        foreach (var gun in guns)
        {
            // The laser length printed is the magnitude of the line's second point. "a shot
            // waiting" means a FireBarrel call is still pending on the barrel.
            var line = gun.Find("laser").GetComponent<LineRenderer>();
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0} at ({1:F2}, {2:F2}): laser {3}, flash {4}, {5}",
                gun.name, gun.position.x, gun.position.y,
                line.enabled ? "shown " + line.GetPosition(1).magnitude.ToString("F2", CultureInfo.InvariantCulture) : "hidden",
                gun.Find("muzzle").gameObject.activeSelf ? "shown" : "hidden",
                gun.Find("barrel").GetComponent<GunBarrel>().IsInvoking("FireBarrel") ? "a shot waiting" : "no shot waiting"));
        }
        return text.ToString();
    }
}
