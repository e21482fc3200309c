/*
 * On every physics step, this spreads out walking and waiting sheep. A sheep within
 * distanceBetweenSheep of a later-listed sheep facing the same way is told to stop walking. A
 * waiting sheep with no such neighbour is told to walk. It only affects controllers still in their
 * indefinite mode, and it gives them a random timer of up to RandomSecBeforeStart seconds instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class SheepCoordination : MonoBehaviour {
    private GameManager _GM;

    public float RandomSecBeforeStart = 0.2f;
    float _distanceBetweenSheep = 1f;
    private struct SheepInfo {
        public GameObject GameObject;
        public string State;
        public int Direction;
    }

    void Start () {
        this._GM = GameManager.FindGameManagerObject();
        // Spacing comes from the scene's LevelProperties object if there is one, and is 1
        // otherwise.
        GameObject levelPropGO = GameObject.Find("LevelProperties");
        if(levelPropGO != null)
        {
            LevelProperties levelProp = levelPropGO.GetComponent<LevelProperties>();
            this._distanceBetweenSheep = levelProp.distanceBetweenSheep;
        }
        else
        {
            this._distanceBetweenSheep = 1f;
        }
    }

    public void FixedUpdate ()
    {
        // Does nothing while GameManager reports the run to the end of the level.
        if (_GM.IsRunningToEndSheep())
            return;

        List<SheepInfo> si = new List<SheepInfo>();
        IEnumerable<GameObject> sheeps = _GM.GetSheeps();
        foreach (GameObject go in sheeps)
        {
            WalkingCharacter wc = go.GetComponent<WalkingCharacter>();
            // Only sheep that can walk right now (on floor, stable and upright) and are walking or
            // waiting take part.
            if (wc != null && wc.CanWalk())
            {
                string state = go.GetComponent<SheepAI>().GetState();              

                if (state == "walking" || state == "waiting")
                {
                    int currentDirection = go.GetComponent<FlippableCharacter>().direction;
                    si.Add(new SheepInfo { State = state, Direction = currentDirection, GameObject = go });   
                }
            }
        }

        // Each sheep is compared only with those after it in the list. Example: A and B are 0.5
        // apart, facing the same way, with spacing 1. A is marked too close; B, with no later
        // partner, is not.
        while (si.Count > 0)
        {
            SheepInfo info0 = si[0];
            GameObject go0 = info0.GameObject;
            string state0 = info0.State;
            si.RemoveAt(0);

            Vector3 go0Pos = go0.transform.position;
            bool tooClose = false;

            foreach (SheepInfo info1 in si)
            {
                // Andando na mesma direção?
                if (info0.Direction == info1.Direction)
                {
                    // Uses the full distance between positions, not just along x.
                    if (Mathf.Abs((info1.GameObject.transform.position - go0Pos).magnitude) < _distanceBetweenSheep)
                    {
                        tooClose = true;
                        break;
                    }
                }
            }

            // A walking sheep that is too close leaves walk-forever mode and becomes waiting after
            // 0 to RandomSecBeforeStart seconds.
            if (tooClose && state0 == "walking")
            {
                WalkingSheepController wsc = go0.GetComponent<WalkingSheepController>();
                if (wsc.WalkForever)
                {
                    wsc.WalkForever = false;
                    wsc.SetTimeBeforeWait(UnityEngine.Random.Range(0, RandomSecBeforeStart));
                }
            }
            else if(!tooClose && state0 == "waiting")
            {
                WaitingSheepController wsc = go0.GetComponent<WaitingSheepController>();
                if (wsc.WaitForever)
                {
                    wsc.WaitForever = false;
                    wsc.SetTimeBeforeWalk(UnityEngine.Random.Range(0, RandomSecBeforeStart));
                }
            }
        }
    }
}
