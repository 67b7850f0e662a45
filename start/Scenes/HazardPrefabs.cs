// The hazard prefabs of the gameplay scene: roads with their cars, bikes and trains, the meteor and the shark.
using UnityEngine;
using B = Build;
using P = GameplayPrefabs;

public static class HazardPrefabs
{
    public static void Fill(LvlController lvl)
    {
        GameObject[] cars = new GameObject[5];
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i] = lvl.so_enemies[3 + i] = Vehicle("car" + i, 1.4f + 0.3f * i);
        }
        GameObject[] bikes = { Vehicle("bike0", 0.9f), Vehicle("bike1", 0.9f) };
        lvl.so_roads[0] = Road("carRoad", 1);
        lvl.so_roads[0].AddComponent<CarRoadSingle>().carPrefs = cars;
        lvl.so_roads[7] = Road("carRoadDoubled", 2);
        lvl.so_roads[7].AddComponent<CarRoadDoubled>().carsPrefabs = cars;
        lvl.so_roads[8] = Road("bikeRoad", 1);
        lvl.so_roads[8].AddComponent<BikeRoadScript>().bikePref = bikes;
        lvl.so_roads[6] = TrainRoad();
        lvl.meteor = Meteor();
    }

    // The fin swims in a river row; touching it raises the attacking shark, whose child carries the player off.
    public static GameObject Shark()
    {
        GameObject fin = P.Mesh(B.Prefab("sharkFin", "shark"));
        P.Box(fin, new Vector3(0.9f, 2f, 0.9f), new Vector3(0f, 0.5f, 0f), true);
        P.Particles(B.Obj("wake", fin.transform), 1f);
        GameObject attack = B.Prefab("sharkAttack");
        GameObject shark = P.Mesh(B.Obj("shark", attack.transform));
        P.Box(shark, new Vector3(1.2f, 2f, 1.6f), new Vector3(0f, 1f, 0f), true);
        shark.AddComponent<sharkAttackCollisionCheck>();
        fin.AddComponent<sharkAtack>().sharkPref = attack;
        return fin;
    }

    // A car or bike: a kinematic trigger box for the player and the cat, its explosion, and a wider box with three horns.
    static GameObject Vehicle(string name, float length)
    {
        GameObject v = P.Mesh(B.Prefab(name, "enemie"));
        P.Box(v, new Vector3(length, 1f, 0.8f), new Vector3(0f, 0.6f, 0f), true);
        Rigidbody rb = v.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        P.Sound(v, "engine", 2f, true).playOnAwake = true;
        v.AddComponent<CarSoundRandomiser>();
        GameObject blast = B.Obj("carExplosion", v.transform);
        P.Particles(blast, 1f);
        v.AddComponent<objectMover>().explodeSound = P.Sound(blast, "carExplosion", 1f);
        GameObject horn = B.Obj("horn", v.transform, Vector3.zero, "horn");
        P.Box(horn, new Vector3(length + 2f, 1f, 2.6f), new Vector3(0f, 0.6f, 0f), true);
        for (int i = 0; i < 3; i++)
        {
            P.Sound(B.Obj("horn", horn.transform), "horn" + i, 0.8f);
        }
        return v;
    }

    // A road row is laid turned 90 degrees about y, so its ground "floor" (where a blown car explodes) runs along local z.
    static GameObject Road(string name, int rows)
    {
        GameObject road = P.Mesh(B.Prefab(name, "road"));
        P.Box(B.Obj("floor", road.transform), new Vector3(rows, 0.2f, 40f), new Vector3(0f, -0.1f, 0f), false);
        return road;
    }

    // The rails with the signal beside the road: two lamps whose colours swap while a train comes, and its bell.
    static GameObject TrainRoad()
    {
        GameObject road = Road("trainRoad", 1);
        trainInstantionScript s = road.AddComponent<trainInstantionScript>();
        s.trainPref = Train("train", -4f);
        s.trainPref2 = Train("train2", 4f);
        s.materials = new[] { new Material { name = "signalOn", color = new Color(1f, 0f, 0f) }, new Material { name = "signalOff", color = new Color(0.2f, 0f, 0f) } };
        Transform signal = B.Obj("signal", road.transform, new Vector3(0.4f, 0f, -5.5f)).transform;
        s.semaforLight = new MeshRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            s.semaforLight[i] = B.Add<MeshRenderer>("signalLight" + i, signal, new Vector3(0f, 1.5f, 0.3f * i - 0.15f));
            s.semaforLight[i].sharedMaterial = s.materials[i];
        }
        P.Sound(B.Obj("trainBell", signal), "trainBell", 1.75f);
        return road;
    }

    // A train is placed turned 180 degrees: its locomotive at local x -4 leads toward +x, at 4 toward -x.
    static GameObject Train(string name, float front)
    {
        GameObject t = P.Mesh(B.Prefab(name, "enemie"));
        P.Box(t, new Vector3(10f, 1.2f, 0.8f), new Vector3(0f, 0.6f, 0f), true);
        P.Mesh(B.Obj("locomotive", t.transform, new Vector3(front, 0f, 0f)));
        t.AddComponent<trainMoverScript>();
        return t;
    }

    // The meteor falls from 10 above its cell while its shadow on the ground grows, and explodes on what it hits.
    static GameObject Meteor()
    {
        GameObject root = B.Prefab("meteor");
        SpriteRenderer shadow = B.Add<SpriteRenderer>("shadow", root.transform, new Vector3(0f, 0.02f, 0f));
        shadow.color = new Color(0f, 0f, 0f, 0.01f);
        shadow.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        shadow.transform.localScale = Vector3.zero;
        GameObject body = P.Mesh(B.Obj("meteorBody", root.transform, new Vector3(0f, 10f, 0f), "meteor"));
        P.Box(body, new Vector3(0.6f, 0.6f, 0.6f), Vector3.zero, false);
        body.AddComponent<Rigidbody>();
        P.Particles(B.Obj("fireTrail", body.transform), 1f).loop = true;
        meteorScript m = body.AddComponent<meteorScript>();
        m.meteorParent = root;
        m.sprite = shadow;
        m.explosionSound = P.Sound(B.Obj("meteorExplosion", root.transform), "meteorExplosion", 1f);
        m.explosion = B.Prefab("explosion");
        P.Particles(m.explosion, 1f);
        return root;
    }
}
