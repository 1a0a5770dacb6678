/*
 * Map screen shown between rooms: Initialize builds one cell per grid position from GameManager's
 * locations, and StartLoading refreshes every cell, shows the grid for duration seconds, then
 * hides it and runs the callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LocationLoader : MonoBehaviour
{
    [SerializeField] private GridLayoutGroup face;
    [SerializeField] private LocationLoaderCell pref;
    [SerializeField] private float duration;

    private LocationLoaderCell[,] _cells;

    private GameManager _gm;

    [Inject]
    private void Construct(GameManager gm)
    {
        _gm = gm;
    }

    public void Initialize()
    {
        // Must run before StartLoading, which reads the _cells made here. Cells are created from
        // the last row down to row 0, so the highest row comes first in the layout.
        face.constraintCount = _gm.Rows;
        _cells = new LocationLoaderCell[_gm.Rows, _gm.Columns];
        for (int r = _gm.Rows - 1; r >= 0; r--)
            for (int c = 0; c < _gm.Columns; c++)
            {
                var loc = _gm.GetLocation(r, c);
                // SetLocationPlayer reads the location stored here, so LoadLoc comes first.
                _cells[r, c] = Instantiate(pref, face.transform);
                _cells[r, c].LoadLoc(loc);

                if (loc == null)
                    _cells[r, c].SetLocationNull();
                else
                {
                    if (r == _gm.CurrentRow && c == _gm.CurrentColumn)
                        _cells[r, c].SetLocationPlayer();
                    else
                        _cells[r, c].SetLocationUsed();
                }
            }
    }

    public void StartLoading(System.Action CallBack) =>
        StartCoroutine(Load(CallBack));
    private IEnumerator Load(System.Action CallBack)
    {
        face.gameObject.SetActive(true);

        for (int r = 0; r < _gm.Rows; r++)
            for (int c = 0; c < _gm.Columns; c++)
            {

                var loc = _gm.GetLocation(r, c);
                if (loc == null)
                    _cells[r, c].SetLocationNull();
                else
                {
                    // SetLocationUsed only hides the player marker, so a cell keeps the white room
                    // and door icons from any earlier visit, while never-entered cells keep the
                    // prefab's look.
                    if (r == _gm.CurrentRow && c == _gm.CurrentColumn)
                        _cells[r, c].SetLocationPlayer();
                    else
                        _cells[r, c].SetLocationUsed();
                }
            }
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(duration);
        face.gameObject.SetActive(false);

        CallBack?.Invoke();
    }
}
