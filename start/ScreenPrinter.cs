// The `show` command: the scene, the player, active panels, texts, buttons, sounds and a text picture of the rows near the player.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes a text report of the current scene. One pass over the live objects finds the player and
/// the first active LvlController, and collects panel names, enabled texts and buttons, and playing
/// sounds. It then prints them and, when the player, the level's lines and its map all exist, draws
/// a grid of rows around the player. That grid comes from a second pass that marks pickups, hazards
/// and checkpoints by rounded cell, laid over terrain taken from each row's line tag and the
/// level's blocked map.
/// </summary>
public static class ScreenPrinter
{
    /// <summary>
    /// The grid spans 6 rows behind to 10 rows ahead of the player's row, and 4 columns each side
    /// of x 0, so every row is 9 cells wide.
    /// </summary>
    const int Behind = 6, Ahead = 10, Half = 4;

    public static void Print(TextWriter o)
    {
        o.WriteLine("scene: " + Engine.ActiveScene + " " + Engine.SceneName(Engine.ActiveScene));
        GameObject player = null;
        LvlController lvl = null;
        List<string> panels = new List<string>(), texts = new List<string>(), buttons = new List<string>(), sounds = new List<string>();
        foreach (GameObject go in Engine.Live())
        {
            // The player is taken before the active test, so a hidden player is still reported,
            // marked "(hidden)".
            if (go.name == "Player")
            {
                player = go;
            }
            // Sounds are also checked before the active test, so a source playing on an inactive
            // object still counts; each object name appears once.
            foreach (AudioSource s in go.GetComponents<AudioSource>())
            {
                if (s.isPlaying && !sounds.Contains(go.name))
                {
                    sounds.Add(go.name);
                }
            }
            if (!go.activeInHierarchy)
            {
                continue;
            }
            // Only the first active object carrying a LvlController is used.
            if (lvl == null)
            {
                lvl = go.GetComponent<LvlController>();
            }
            if (go.name.Contains("Panel") || go.name.Contains("panel"))
            {
                panels.Add(go.name);
            }
            Text t = go.GetComponent<Text>();
            if (t != null && t.enabled)
            {
                // Newlines become " | " so each text stays on one line; identical lines are kept
                // once.
                string line = "  " + go.name + ": " + (t.text ?? "").Replace("\n", " | ");
                if (!texts.Contains(line))
                {
                    texts.Add(line);
                }
            }
            Button b = go.GetComponent<Button>();
            if (b != null && b.enabled)
            {
                Image i = go.GetComponent<Image>();
                // A button whose image has sprite "soundOn" prints as "soundButton[soundOn]".
                buttons.Add(go.name + (i != null && i.sprite != null ? "[" + i.sprite.name + "]" : ""));
            }
        }
        if (player != null)
        {
            Vector3 p = player.transform.position;
            o.WriteLine("player: x " + F(p.x) + " y " + F(p.y) + " z " + F(p.z) + (player.activeInHierarchy ? "" : " (hidden)"));
        }
        o.WriteLine("panels: " + string.Join(", ", panels));
        o.WriteLine("texts:");
        texts.ForEach(o.WriteLine);
        o.WriteLine("buttons: " + string.Join(", ", buttons));
        o.WriteLine("sounds: " + string.Join(", ", sounds) + (AudioListener.volume == 0f ? " (muted)" : "") + (AudioListener.pause ? " (paused)" : ""));
        // All four are needed because Rows reads the player position and indexes both lvl.lines
        // and lvl.map.
        if (player != null && lvl != null && lvl.lines != null && lvl.map != null)
        {
            Rows(o, lvl, player.transform.position);
        }
    }

    static string F(float v)
    {
        return v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
    }

    static int Cell(float v)
    {
        // Rounds halves upward: 2.5 gives 3, -2.5 gives -2, -2.6 gives -3.
        return (int)Math.Floor(v + 0.5f);
    }

    static void Rows(TextWriter o, LvlController lvl, Vector3 player)
    {
        Dictionary<long, char> marks = new Dictionary<long, char>();
        HashSet<int> checkpoints = new HashSet<int>();
        string lineName = lvl.checkPointLine != null ? lvl.checkPointLine.name : null;
        foreach (GameObject go in Engine.Live())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            Vector3 p = go.transform.position;
            // Root objects named like the checkpoint line mark their row, with z rounded up: 11.2
            // marks row 12.
            if (lineName != null && go.transform.parent == null && go.name.StartsWith(lineName))
            {
                checkpoints.Add((int)Math.Ceiling(p.z));
            }
            char c = ' ';
            MeshRenderer r = go.GetComponent<MeshRenderer>();
            if (go.CompareTag("enemie") || go.CompareTag("meteor") || go.CompareTag("shark"))
            {
                c = 'c';
            }
            else if ((go.GetComponent<qiwiCoinCollect>() != null || go.GetComponent<FinalQiwiCoin>() != null) && r.enabled)
            {
                c = 'Q';
            }
            else if (go.GetComponent<MagicBox>() != null)
            {
                c = 'm';
            }
            else if (go.GetComponent<EasterEggScript>() != null && r.enabled)
            {
                c = 'e';
            }
            else if (go.GetComponent<CatZalupaScript>() != null)
            {
                c = 'k';
            }
            else if (go.GetComponent<coinCollect>() != null && (r == null || r.enabled))
            {
                c = 'o';
            }
            else if (go.GetComponent<LavaRiverPlita>() != null)
            {
                c = 'p';
            }
            // A cell at x 2, z 37 gets key 200037; the same formula is used when drawing.
            long key = Cell(p.x) * 100000L + Cell(p.z);
            // When two objects share a cell the letter later in "pemkocQ" wins, so 'Q' replaces
            // 'o' and 'c' replaces 'k', but 'p' never replaces anything.
            if (c != ' ' && (!marks.TryGetValue(key, out char had) || "pemkocQ".IndexOf(had) < "pemkocQ".IndexOf(c)))
            {
                marks[key] = c;
            }
        }
        // The player is written last, so it covers any mark in its cell.
        marks[Cell(player.x) * 100000L + Cell(player.z)] = '@';
        o.WriteLine("rows (x -4..4, far rows on top):");
        int pz = Cell(player.z);
        for (int z = pz + Ahead; z >= pz - Behind; z--)
        {
            char[] row = new char[Half * 2 + 1];
            // The row number indexes lvl.lines directly; rows below 0 or past the end are drawn
            // blank.
            GameObject line = z >= 0 && z < lvl.lines.Length ? lvl.lines[z] : null;
            for (int x = -Half; x <= Half; x++)
            {
                char c = ' ';
                if (line != null)
                {
                    c = line.CompareTag("road") ? '=' : line.tag.StartsWith("water") ? '~' : '.';
                    // The map is read row by row with i_Map cells per row, shifted by
                    // i_visionShifts: with i_Map 20 and shift 10, x -4 at z 3 reads index 66.
                    int i = x + lvl.i_visionShifts + z * lvl.i_Map;
                    // River cells never show as blocked; other cells whose map entry is false show
                    // '#'.
                    if (c != '~' && i >= 0 && i < lvl.map.Length && !lvl.map[i])
                    {
                        c = '#';
                    }
                }
                marks.TryGetValue(x * 100000L + z, out char m);
                // A missing key leaves m as '\0', so the terrain character shows; any mark covers
                // it.
                row[x + Half] = m != '\0' ? m : c;
            }
            // The row number is padded to four characters, e.g. "  37", so the grids line up.
            o.WriteLine(z.ToString().PadLeft(4) + " " + new string(row) + (checkpoints.Contains(z) ? " < checkpoint" : ""));
        }
        o.WriteLine("legend: @ player, o coin, Q qiwi coin, m magic box, e its egg, k cat, c car/hazard, p plate, # blocked, ~ river, = road, . floor");
    }
}
