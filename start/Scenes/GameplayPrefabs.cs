// The gameplay scene's prefabs: zone rows, rivers and plates, walls and props, coins, the checkpoint line, the magic box
// and the broken cable; plain objects where Unity has art.
using UnityEngine;
using UnityEngine.UI;
using B = Build;

public static class GameplayPrefabs
{
    public static void Fill(LvlController lvl)
    {
        // Slots not assigned here stay null: so_floor 1 and 3, and every so_roads slot but 2, 3
        // and 9.
        lvl.so_floor = new GameObject[8];
        lvl.so_floor[0] = Row("sandFloor", "floor");
        lvl.so_floor[2] = Row("lavaFloor", "floor");
        lvl.so_floor[4] = River("stillWater", "water3", 1);
        // This river gets an empty plate list and no plate prefab.
        lvl.so_floor[4].GetComponent<LavaRiverController>().plits = new LavaRiverPlita[0];
        lvl.so_floor[5] = Row("cityFloor", "floor");
        lvl.so_floor[6] = Row("cityStartFloor", "floor");
        lvl.so_floor[7] = Row("cityBorderFloor", "floor");

        lvl.so_roads = new GameObject[10];
        lvl.so_roads[2] = River("lavaRiver", "water", 0);
        lvl.so_roads[2].GetComponent<LavaRiverController>().plitPrefab = Plate("lavaPlate", 0, 0.1f, "Untagged").gameObject;
        lvl.so_roads[3] = River("waterRiver", "water2", 1);
        lvl.so_roads[3].GetComponent<LavaRiverController>().sharkPrefab = HazardPrefabs.Shark();
        lvl.so_roads[9] = River("cityRiver", "water2", 2);
        // Only allocated here, with eight empty slots.
        lvl.so_enemies = new GameObject[8];

        lvl.so_platformsPrefs = new GameObject[5];
        // Groups of 1 to 3 rafts go to slots 2 to 4, leaving slots 0 and 1 empty.
        for (int n = 1; n <= 3; n++)
        {
            GameObject group = B.Prefab("raftGroup" + n);
            // The group's y scale of 0.1 flattens every raft placed under it.
            group.transform.localScale = new Vector3(1f, 0.1f, 1f);
            for (int k = 0; k < n; k++)
            {
                // Centred on the group: for n = 3 the rafts sit at x -1, 0 and 1, for n = 2 at
                // -0.5 and 0.5; only k = 0 is flagged first.
                LavaRiverPlita p = B.Add<LavaRiverPlita>("raft", group.transform, new Vector3(k - (n - 1) / 2f, 0f, 0f), "sound");
                p.typePlatform = 1;
                p.first = k == 0;
                Mesh(B.Obj("raftMesh", p.transform));
            }
            lvl.so_platformsPrefs[1 + n] = group;
        }
        lvl.waterPlatform = Plate("raft", 0, 0.2f, "sound");

        // Walls (blocked cells, 1x1), 2x2 obstacles and side pieces, by the indexes the generators use.
        string[] names = { "cactus", "sandRock", "sandStone", "fence", "lavaRock", "lavaStone", "lavaBoulder", "lavaHill",
            "island", null, null, null, "dune", "building", null, null, null, "pyramid", "bin", "bench", "kiosk", "tower", "block" };
        // Parallel to names and must keep its length; each entry is the footprint in cells, 0
        // where the name is null.
        int[] sizes = { 1, 1, 1, 1, 1, 1, 2, 2, 2, 0, 0, 0, 2, 2, 0, 0, 0, 2, 1, 1, 1, 1, 1 };
        GameObject[] roofs = { Mesh(B.Prefab("roof")), Mesh(B.Prefab("flatRoof")) };
        lvl.so_environment = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i] != null)
            {
                // Indexes 21 and up, tower and block, are 3 tall; every other prop is 1.
                lvl.so_environment[i] = Prop(names[i], sizes[i], i >= 21 ? 3f : 1f);
                // The building and the tall props all share the two roof prefabs.
                if (i == 13 || i >= 21)
                {
                    lvl.so_environment[i].AddComponent<buildingsRoof>().prefabs = roofs;
                }
            }
        }
        lvl.cubesPrefab = new[] { Mesh(B.Prefab("pebble")), Mesh(B.Prefab("stone")), Mesh(B.Prefab("ember")) };

        lvl.coinPref = Coin();
        lvl.qiwiCoin = QiwiCoin(null);
        lvl.checkPointLine = CheckPoint();
        lvl.magicBoxPrefab = MagicBox();
        lvl.broken_cabel_Line = Cable();
    }

    /// <summary>
    /// Returns its argument so the call can wrap Build's constructors inline.
    /// </summary>
    public static GameObject Mesh(GameObject go)
    {
        go.AddComponent<MeshRenderer>();
        return go;
    }

    public static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        box.isTrigger = trigger;
        return box;
    }

    public static AudioSource Sound(GameObject go, string clip, float seconds, bool loop = false)
    {
        AudioSource s = go.AddComponent<AudioSource>();
        // The sample count is seconds times the 44100 rate, mono and not streamed: 0.4 seconds
        // gives 17640 samples.
        s.clip = AudioClip.Create(clip, Mathf.RoundToInt(seconds * 44100), 1, 44100, false);
        s.loop = loop;
        return s;
    }

    public static ParticleSystem Particles(GameObject go, float duration)
    {
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        // Every effect made here plays once, for the given duration.
        ps.duration = duration;
        ps.loop = false;
        return ps;
    }

    // A row is laid turned 90 degrees about y, so its ground box runs 40 along world x through its local z.
    static GameObject Row(string name, string tag)
    {
        GameObject row = B.Prefab(name, tag);
        // 0.2 thick and centred 0.1 below the origin, so its top lies at y = 0.
        Box(B.Obj("floor", row.transform), new Vector3(1f, 0.2f, 40f), new Vector3(0f, -0.1f, 0f), false);
        return row;
    }

    static GameObject River(string name, string tag, int waterType)
    {
        GameObject row = B.Prefab(name, tag);
        row.AddComponent<LavaRiverController>().waterType = waterType;
        return row;
    }

    static LavaRiverPlita Plate(string name, int type, float height, string tag)
    {
        GameObject go = B.Prefab(name, tag);
        // The y scale sets the plate's thickness: 0.1 for the lava plate, 0.2 for the raft.
        go.transform.localScale = new Vector3(1f, height, 1f);
        LavaRiverPlita p = go.AddComponent<LavaRiverPlita>();
        p.typePlatform = type;
        Mesh(B.Obj(name + "Mesh", go.transform));
        return p;
    }

    static GameObject Prop(string name, int cells, float height)
    {
        GameObject go = Mesh(B.Prefab(name));
        // Each cell gets 0.9 of width, so a 2-cell prop is 1.8 across; the centre at half height
        // puts the base on the ground.
        Box(go, new Vector3(cells * 0.9f, height, cells * 0.9f), new Vector3(0f, height / 2f, 0f), false);
        return go;
    }

    static GameObject Coin()
    {
        GameObject root = B.Prefab("coin");
        coinCollect coin = B.Add<coinCollect>("coinMesh", root.transform);
        // The mesh child holds the trigger and spins, while parentGO and the particles stay on the
        // root.
        coin.parentGO = root;
        coin.syst = Particles(root, 0.5f);
        Mesh(coin.gameObject);
        Box(coin.gameObject, new Vector3(0.5f, 0.5f, 0.5f), new Vector3(0f, 0.25f, 0f), true);
        coin.gameObject.AddComponent<RotateObject>();
        return root;
    }

    // The qiwi coin that launches the rocket; the scene's copy at the sand's end also calms the cat.
    public static GameObject QiwiCoin(GameObject cat)
    {
        // Without a cat it becomes a prefab; with one it is an object placed in the scene.
        GameObject root = cat == null ? B.Prefab("qiwiCoin") : B.Obj("qiwiCoin");
        qiwiCoinCollect coin = B.Add<qiwiCoinCollect>("qiwiCoinMesh", root.transform);
        coin.parentGO = root;
        coin.syst = Particles(root, 0.5f);
        coin.zalupa = cat;
        // True only when a cat is passed in.
        coin.zalupaSetOff = cat != null;
        Mesh(coin.gameObject);
        // Centred on the mesh, unlike the plain coin's box, which rests on its base.
        Box(coin.gameObject, new Vector3(0.6f, 0.6f, 0.6f), Vector3.zero, true);
        coin.gameObject.AddComponent<RotateObject>();
        return root;
    }

    static GameObject CheckPoint()
    {
        GameObject go = B.Prefab("checkpoint");
        CheckPointLineCollorer c = go.AddComponent<CheckPointLineCollorer>();
        c.c_spriteRenderers = new[] { B.Add<SpriteRenderer>("lineLeft", go.transform), B.Add<SpriteRenderer>("lineRight", go.transform) };
        c.c_texts = new[] { B.Add<Text>("checkText", go.transform), B.Add<Text>("pointText", go.transform) };
        c.c_texts[0].text = "CHECK";
        c.c_texts[1].text = "POINT";
        c.c_image = B.Add<Image>("flag", go.transform);
        // Four colours handed to CheckPointLineCollorer along with the two lines, the two texts
        // and the flag.
        c.colors = new[] { new Color(0.2f, 0.9f, 0.3f), new Color(1f, 1f, 1f), new Color(1f, 0.89f, 0f), new Color(0.2f, 0.9f, 0.3f) };
        return go;
    }

    static GameObject MagicBox()
    {
        GameObject go = Mesh(B.Prefab("magicBox"));
        AnimationClip open = new AnimationClip { name = "magicBoxAnimation" };
        // The lid rises 0.8 in the first half second.
        Move(open, "lid", new[] { 0f, 0.5f }, Vector3.zero, new Vector3(0f, 0.8f, 0f));
        // The egg rises 1.2 by 0.5 s, then by 1.5 s reaches its resting offset beside the box.
        Move(open, "egg", new[] { 0f, 0.5f, 1.5f }, Vector3.zero, new Vector3(0f, 1.2f, 0f), new Vector3(1.5f, 0.25f, -0.5f));
        go.AddComponent<Animator>().clips = new[] { open };
        Sound(go, "magicBox", 1.5f);
        MagicBox box = go.AddComponent<MagicBox>();
        // The lid and egg children carry the names used as the clip's curve paths.
        box.animatedTransform = Mesh(B.Obj("lid", go.transform)).transform;
        EasterEggScript egg = B.Add<EasterEggScript>("egg", go.transform);
        Particles(egg.gameObject, 1f);
        Mesh(egg.gameObject);
        Box(egg.gameObject, new Vector3(0.5f, 0.5f, 0.5f), Vector3.zero, true);
        Sound(egg.gameObject, "egg", 1f);
        return go;
    }

    // Keys a child's local position by its offset from the box, which LvlController places turned (-90, 90, 0). The egg
    // ends on the free column beside the box's bumped corner, one row nearer the start.
    static void Move(AnimationClip clip, string path, float[] times, params Vector3[] offsets)
    {
        // One key array per axis; times and offsets pair by index, so offsets needs at least as
        // many entries as times.
        Keyframe[][] keys = { new Keyframe[times.Length], new Keyframe[times.Length], new Keyframe[times.Length] };
        for (int k = 0; k < times.Length; k++)
        {
            // Undoes the box's turn, so an offset stated in the box's parent axes becomes the
            // matching local position of the child.
            Vector3 v = Quaternion.Inverse(Quaternion.Euler(-90f, 90f, 0f)) * offsets[k];
            keys[0][k] = new Keyframe(times[k], v.x);
            keys[1][k] = new Keyframe(times[k], v.y);
            keys[2][k] = new Keyframe(times[k], v.z);
        }
        for (int axis = 0; axis < 3; axis++)
        {
            // Each axis becomes its own curve on localPosition.x, .y or .z.
            clip.SetCurve(path, typeof(Transform), "localPosition." + "xyz"[axis], new AnimationCurve(keys[axis]));
        }
    }

    // The broken cable spans two rows and blocks a 2x2 spot; its sparks play in sync and shake the camera near it.
    static GameObject Cable()
    {
        GameObject go = B.Prefab("brokenCable", "floor");
        // 40 along x and 2 deep, matching two rows, with its top at y = 0 like a row's.
        Box(B.Obj("floor", go.transform), new Vector3(40f, 0.2f, 2f), new Vector3(0f, -0.1f, 0f), false);
        // 1.8 square, the same 0.9 per cell as Prop uses, for the blocked 2x2.
        Box(Mesh(B.Obj("cablePole", go.transform)), new Vector3(1.8f, 2f, 1.8f), new Vector3(0f, 1f, 0f), false);
        GameObject sparks = B.Obj("sparks", go.transform, new Vector3(0f, 1f, 0f));
        sparks.AddComponent<InSync>();
        Sound(sparks, "sparks", 1f);
        Particles(sparks, 1f);
        GameObject zone = B.Obj("shakeZone", go.transform);
        zone.AddComponent<ShakeOnTrigger>();
        // The trigger reaches 4.5 to either side in x and 2 in z around the pole.
        Box(zone, new Vector3(9f, 2f, 4f), new Vector3(0f, 1f, 0f), true);
        return go;
    }
}
