// The hazard prefabs of the gameplay scene: roads with their cars, bikes and trains, the meteor and the shark.
using UnityEngine;
using Make = Build;

public static class HazardPrefabs
{
    static readonly Color Grey = new Color(0.4f, 0.4f, 0.45f);

    public static void Fill(LvlController lvl)
    {
        GameObject[] cars = new GameObject[5];
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i] = lvl.so_enemies[3 + i] = Vehicle("car" + i, 1.4f + 0.3f * i, new Color(0.2f * i, 0.5f, 1f - 0.2f * i));
        }
        GameObject[] bikes = { Vehicle("bike0", 0.9f, Color.white), Vehicle("bike1", 0.9f, new Color(1f, 0.8f, 0f)) };
        lvl.so_roads[0] = Road("carRoad", 1);
        lvl.so_roads[0].AddComponent<CarRoadSingle>().carPrefs = cars;
        lvl.so_roads[7] = Road("carRoadDoubled", 2);
        lvl.so_roads[7].AddComponent<CarRoadDoubled>().carsPrefabs = cars;
        lvl.so_roads[8] = Road("bikeRoad", 1);
        lvl.so_roads[8].AddComponent<BikeRoadScript>().bikePref = bikes;
        lvl.so_roads[6] = TrainRoad();
        lvl.meteor = Meteor();
    }

    public static GameObject Shark()
    {
        GameObject fin = Make.Prefab("sharkFin", "shark");
        Paint(fin, Grey);
        Box(fin, new Vector3(0f, 0.5f, 0f), new Vector3(0.9f, 2f, 0.9f), true);
        Make.Add<ParticleSystem>("wake", fin.transform);
        GameObject attack = Make.Prefab("sharkAttack");
        GameObject shark = Make.Obj("shark", attack.transform);
        Paint(shark, Grey);
        Box(shark, new Vector3(0f, 1f, 0f), new Vector3(1.2f, 2f, 1.6f), true);
        shark.AddComponent<sharkAttackCollisionCheck>();
        fin.AddComponent<sharkAtack>().sharkPref = attack;
        return fin;
    }

    // A car or bike: a kinematic trigger box the player and the cat meet, its explosion, and a wider horn box with three horns.
    static GameObject Vehicle(string name, float length, Color color)
    {
        GameObject v = Make.Prefab(name, "enemie");
        Paint(v, color);
        Box(v, new Vector3(0f, 0.6f, 0f), new Vector3(length, 1f, 0.8f), true);
        Rigidbody rb = v.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        v.AddComponent<AudioSource>().loop = true;
        v.AddComponent<CarSoundRandomiser>();
        GameObject blast = Burst(Make.Obj("explosion", v.transform));
        v.AddComponent<objectMover>().explodeSound = blast.AddComponent<AudioSource>();
        GameObject horn = Make.Obj("horn", v.transform, Vector3.zero, "horn");
        Box(horn, new Vector3(0f, 0.6f, 0f), new Vector3(length + 2f, 1f, 2.6f), true);
        for (int i = 0; i < 3; i++)
        {
            Make.Add<AudioSource>("horn", horn.transform);
        }
        return v;
    }

    // A road row (placed turned 90 degrees, so local z runs along world x) with the ground "floor" a blown car explodes on.
    static GameObject Road(string name, int rows)
    {
        GameObject road = Make.Prefab(name, "road");
        Paint(road, Grey);
        Box(Make.Obj("floor", road.transform), new Vector3(0f, -0.5f, 0f), new Vector3(rows, 1f, 40f), false);
        return road;
    }

    static GameObject TrainRoad()
    {
        GameObject road = Road("trainRoad", 1);
        Box(road, new Vector3(0f, 0.5f, 0f), new Vector3(1f, 1f, 11f), true);
        road.AddComponent<ShakeOnTrigger>();
        trainInstantionScript s = road.AddComponent<trainInstantionScript>();
        s.trainPref = Train("train", -4f);
        s.trainPref2 = Train("train2", 4f);
        s.materials = new[] { new Material { color = new Color(1f, 0f, 0f) }, new Material { color = new Color(0.15f, 0f, 0f) } };
        Transform signal = Make.Obj("signal", road.transform, new Vector3(0.4f, 0f, -5.5f)).transform;
        s.semaforLight = new MeshRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            s.semaforLight[i] = Make.Add<MeshRenderer>("signalLight" + i, signal, new Vector3(0f, 1.5f, 0.3f * i - 0.15f));
            s.semaforLight[i].sharedMaterial = s.materials[i];
        }
        Make.Add<AudioSource>("trainBell", signal);
        return road;
    }

    // A train is placed turned 180 degrees, so its locomotive sits at local x -4 to lead toward +x, at 4 toward -x.
    static GameObject Train(string name, float front)
    {
        GameObject t = Make.Prefab(name, "enemie");
        Paint(t, Grey);
        Box(t, new Vector3(0f, 0.6f, 0f), new Vector3(10f, 1.2f, 0.8f), true);
        Paint(Make.Obj("locomotive", t.transform, new Vector3(front, 0f, 0f)), new Color(0.8f, 0.1f, 0.1f));
        t.AddComponent<trainMoverScript>();
        return t;
    }

    // The meteor falls from 10 above its cell, its shadow on the ground grows, and it explodes on what it hits.
    static GameObject Meteor()
    {
        GameObject root = Make.Prefab("meteor");
        SpriteRenderer shadow = Make.Add<SpriteRenderer>("shadow", root.transform, new Vector3(0f, 0.02f, 0f));
        shadow.color = new Color(0f, 0f, 0f, 0.01f);
        shadow.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        shadow.transform.localScale = Vector3.zero;
        GameObject body = Make.Obj("meteorBody", root.transform, new Vector3(0f, 10f, 0f), "meteor");
        Paint(body, new Color(1f, 0.4f, 0f));
        Box(body, Vector3.zero, new Vector3(0.6f, 0.6f, 0.6f), false);
        body.AddComponent<Rigidbody>();
        Make.Add<ParticleSystem>("fireTrail", body.transform);
        meteorScript m = body.AddComponent<meteorScript>();
        m.meteorParent = root;
        m.sprite = shadow;
        m.explosionSound = Make.Add<AudioSource>("meteorExplosion", root.transform);
        m.explosion = Burst(Make.Prefab("explosion"));
        return root;
    }

    static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
    }

    static void Paint(GameObject go, Color color)
    {
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material { color = color };
    }

    static GameObject Burst(GameObject go)
    {
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ps.duration = 1f;
        ps.loop = false;
        return go;
    }
}
