/*
 * Moves the player marker between map locations and reveals where it can go next. SetToLocation
 * places it instantly, while the MoveToLocation coroutine hides every location marker, tweens
 * along a PathFinder route, then re-shows markers for the destination and its neighbours and
 * starts the die-roll phase. Both update LocationMouseEvents.currentLocation and refocus the
 * camera.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class MarkerMovement : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the last MarkerMovement to wake.
    /// </summary>
    public static MarkerMovement instance;
    Vector3 offset = new Vector3(-4f, 0f, 0f);
    /// <summary>
    /// Z used while travelling; only the final step drops back to the location's own z.
    /// </summary>
    float hoverHeight = -5f;

    void Awake()
    {
        instance = this;

        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 20f));
    }

    public void SetToLocation(Location loc)
    {
        transform.position = loc.transform.position + offset;
        LocationMouseEvents.currentLocation = loc;
        Camera.main.GetComponent<FocusOnLocation>().Focus(loc);

        loc.locationMarker.SetActive(true);
        foreach(Location l in loc.neighbors)
        {
            l.locationMarker.SetActive(true);
            // Movement 2 also reveals neighbours of neighbours.
            if(GameProgress.movement == 2)
            {
                foreach(Location ll in l.neighbors)
                {
                    ll.locationMarker.SetActive(true);
                }
            }
        }
    }

    public IEnumerator MoveToLocation(Location loc, bool exploreMode)
    {
        // Captured before currentLocation is overwritten below, so it serves as the path start.
        Location cl = LocationMouseEvents.currentLocation;

        foreach(Location l in MapGenerator.locations)
        {
            l.locationMarker.SetActive(false);
        }
        Camera.main.GetComponent<FocusOnLocation>().Focus(loc);

        float moveTime = LocationMouseEvents.currentLocation == loc ? 0.0f : 0.75f;

        if(LocationMouseEvents.currentLocation != loc)
        {
            SFX.Play("move_pin", 1f);

            Sequence seq = DOTween.Sequence();
            seq.Append(transform.DOMove(new Vector3(transform.position.x, transform.position.y, hoverHeight), 0.2f));

            PathFinder pf = new PathFinder(cl, loc);
            if(pf.GetPathMoveCount() > 0)
            {
                // Index 0 is skipped; each later entry adds one hop of moveTime, so a three-entry
                // path takes 0.2 + 2 × 0.75 + 0.2 = 2.15 s.
                for(int i = 1; i < pf.path.Count; i++)
                {
                    Vector3 newPos = pf.path[i].transform.position + offset;
                    seq.Append(transform.DOMove(new Vector3(newPos.x, newPos.y, hoverHeight), moveTime));

                    if(i == pf.path.Count - 1)//Last step of the way.
                    {
                        seq.Append(transform.DOMove(newPos, 0.2f));
                    }
                }
            }

            // Waits for the whole sequence before the landing sound and half-second pause.
            yield return seq.WaitForCompletion();
            SFX.Play("move_pin", 1f);
            
            yield return new WaitForSeconds(0.5f);
        }

        LocationMouseEvents.currentLocation = loc;
        loc.locationMarker.SetActive(true);

        loc.locationMarker.SetActive(true);
        foreach(Location l in loc.neighbors)
        {
            l.locationMarker.SetActive(true);
            if(GameProgress.movement == 2)
            {
                foreach(Location ll in l.neighbors)
                {
                    ll.locationMarker.SetActive(true);
                }
            }
        }

        UI.instance.BeginDieRollPhase(exploreMode);
        yield return null;    
    }

    void Update()
    {
    }
}
