/*
 * Builds the UI pay lines drawn over the slot machine reels and keeps their hand-set colors across
 * rebuilds. GenerateLine finds the machine, spin manager and line manager in the scene. It reads
 * the line definitions and records each reel symbol's world position. Optionally it also collects
 * start and end posts from two holder objects whose children are named by 1-based line number. For
 * every line it then builds rotated and stretched segments and optional dots under a new holder.
 * That holder replaces any earlier "WinLines" object and is handed to ReelsLineManager. The
 * remaining methods toggle line visibility and play Animator states on the line-number labels.
 */
using UnityEngine;

namespace ValbeTia.Utils
{
    /// <summary>
    /// ExecuteInEditMode lets the lines be generated in the editor, which is why objects are
    /// removed with DestroyImmediate throughout.
    /// </summary>
    [ExecuteInEditMode]
    public class WinLineGenerator : MonoBehaviour
    {
        public bool isActive = true;
        public Color defaultColor = Color.blue;


        public GameObject leftPositionHolder;
        public GameObject rightPositionHolder;
        public GameObject linePrefab;
        public GameObject dotPrefab;
        public bool noStartPost;
        public bool is2Way;

        [SerializeField]
        protected GameObject[] lineNumber_Left;
        [SerializeField]
        protected GameObject[] lineNumber_Right;
        [SerializeField]
        protected GameObject[] lineNumber_All;
        protected Vector3[] startPosition;
        protected Vector3[] endPosition;
        /// <summary>
        /// Used only for one-way lines with posts: true when a line's start post comes from
        /// leftPositionHolder, so its segments run from the first reel to the last.
        /// </summary>
        protected bool[] fromLeft;
        /// <summary>
        /// Marks which lines got a post, so duplicates and missing posts can be detected per line.
        /// </summary>
        protected bool[] fillChecker_start;
        protected bool[] fillChecker_end;
        protected GameObject linesHolder;
        /// <summary>
        /// One "Line_NN" object per defined line, in line order; SetColor reads earlier colors from
        /// it before it is replaced.
        /// </summary>
        protected GameObject[] winLine;
        protected string lineHolderName = "WinLines";
        protected float defaultLineWidth;
        /// <summary>
        /// Row indices per line, one per reel column: definedLine[i][j] is the row the line crosses
        /// on reel j.
        /// </summary>
        protected int[][] definedLine;
        /// <summary>
        /// Indexed [column][row] and holding world positions.
        /// </summary>
        protected Vector3[][] reelSymbolPosition;


        protected SlotMachine.SlotMachineCore slotMachine;
        protected SlotMachine.ReelSpinManager spinManager;
        protected SlotMachine.ReelsLineManager lineManager;
        //For Debugging
        public bool lastPropertyChecker;
        /// <summary>
        /// Can stop early without touching the existing lines: when a scene component or the line
        /// prefab is missing, or when posts are duplicated. It does the same when a line has no
        /// post, after removing what it built so far.
        /// </summary>
        public virtual void GenerateLine()
        {
            if (slotMachine == null)
            {
                slotMachine = FindObjectOfType<SlotMachine.SlotMachineCore>();

                if (slotMachine == null)
                {
                    Debug.LogError("SlotMachineCore not found.");
                    return;
                }
            }
            if (spinManager == null)
            {
                spinManager = FindObjectOfType<SlotMachine.ReelSpinManager>();

                if (spinManager == null)
                {
                    Debug.LogError("ReelSpinManager not found.");
                    return;
                }
            }
            if (lineManager == null)
            {
                lineManager = FindObjectOfType<SlotMachine.ReelsLineManager>();

                if (lineManager == null)
                {
                    Debug.LogError("ReelsLineManager not found.");
                    return;
                }
            }
            if (linePrefab == null)
            {
                Debug.LogError("Line Prefab has not been assigned.");
                return;
            }

            // Line definitions are read again on every call, so changes to the machine's lines are
            // picked up at the next generation.
            definedLine = slotMachine.LineDefinition();
            // The prefab's height becomes the thickness of every segment; each segment's width is
            // then set to its own length.
            defaultLineWidth = linePrefab.GetComponent<RectTransform>().sizeDelta.y;

            // Set actual position
            reelSymbolPosition = new Vector3[slotMachine.Cols()][];
            for (int i = 0; i < reelSymbolPosition.Length; i++)
            {
                reelSymbolPosition[i] = new Vector3[slotMachine.Rows()];
                SlotMachine.ReelManager reelManager = spinManager.slotReelsObject[i].GetComponent<SlotMachine.ReelManager>();
                for (int j = 0; j < reelSymbolPosition[i].Length; j++)
                {
                    // Rows are read in reverse: with Rows() = 3, row 0 takes slotReels[2] and row
                    // 2 takes slotReels[0].
                    reelSymbolPosition[i][j] = reelManager.slotReels[slotMachine.Rows() - j - 1].transform.position;
                }
            }

            //Get Left and Right Start
            if (!noStartPost)
            {
                if (is2Way)
                {
                    startPosition = new Vector3[definedLine.Length];
                    endPosition = new Vector3[definedLine.Length];
                    fillChecker_start = new bool[definedLine.Length];
                    fillChecker_end = new bool[definedLine.Length];
                    // Two-way lines need a post on both sides: start posts come from the left
                    // holder and end posts from the right holder.
                    if (!Set2WayPosition(leftPositionHolder, ref startPosition, ref fillChecker_start))
                        return;
                    if (!Set2WayPosition(rightPositionHolder, ref endPosition, ref fillChecker_end))
                        return;
                }
                else
                {
                    startPosition = new Vector3[definedLine.Length];
                    fromLeft = new bool[definedLine.Length];
                    fillChecker_start = new bool[definedLine.Length];
                    // One-way lines take their single post from either holder; a line with posts
                    // on both sides counts as a duplicate and aborts generation.
                    if (!SetStartingPosition(leftPositionHolder, true))
                        return;
                    if (!SetStartingPosition(rightPositionHolder, false))
                        return;
                }
            }

            //Generate the line
            GameObject _linesHolder = new GameObject("NewWinLines");
            // _linesHolder and each line holder get identity local transforms, so segments share
            // this object's local space with endPositionReferences. CreateLinePart depends on that
            // to measure its deltas.
            _linesHolder.transform.SetParent(gameObject.transform, false);
            _linesHolder.transform.localPosition = Vector3.zero;
            _linesHolder.transform.localRotation = Quaternion.identity;
            _linesHolder.transform.localScale = Vector3.one;

            // A scratch object that only carries the current target position; CreateLinePart and
            // CreateDotPart read its position, and it is destroyed after the loop.
            GameObject endPositionReferences = new GameObject("Destination References");
            endPositionReferences.transform.SetParent(gameObject.transform, false);

            GameObject[] _winLine = new GameObject[definedLine.Length];
            for (int i = 0; i < definedLine.Length; i++)
            {
                GameObject lineHolder = new GameObject("Line_" + i.ToString("00"));
                lineHolder.transform.SetParent(_linesHolder.transform, false);
                lineHolder.transform.localPosition = Vector3.zero;
                lineHolder.transform.localRotation = Quaternion.identity;
                lineHolder.transform.localScale = Vector3.one;

                // Dots are collected separately and moved under the line afterwards. Each line's
                // first child is therefore a segment, and SetColor reads that child.
                GameObject dotHolder = new GameObject("Dots");
                dotHolder.transform.SetParent(_linesHolder.transform, false);
                dotHolder.transform.localPosition = Vector3.zero;
                dotHolder.transform.localRotation = Quaternion.identity;
                dotHolder.transform.localScale = Vector3.one;

                //Generate the actual line
                if (noStartPost)
                {
                    // Without posts, a line of 5 reels gets 4 segments, symbol to symbol, and 5
                    // dots; j = 0 only places a dot.
                    for (int j = 0; j < definedLine[i].Length; j++)
                    {
                        endPositionReferences.transform.position = reelSymbolPosition[j][definedLine[i][j]];
                        if (j > 0)
                        {
                            Vector3 temp = reelSymbolPosition[j - 1][definedLine[i][j - 1]];
                            // The start keeps the symbol's x and y but takes this object's z.
                            CreateLinePart(lineHolder, i, j, new Vector3(temp.x, temp.y, gameObject.transform.position.z), endPositionReferences);// Z axis need to be respective to their parent
                        }


                        CreateDotPart(dotHolder, i, j, endPositionReferences);
                    }
                }
                else
                {
                    if (is2Way)
                    {
                        if (!fillChecker_start[i] || !fillChecker_end[i])
                        {
                            Debug.LogError("Start/end position not found : Line " + (i + 1));
                            DestroyImmediate(endPositionReferences);
                            DestroyImmediate(_linesHolder);
                            return;
                        }

                        // The bound is inclusive: 5 reels give 6 segments and dots, from the start
                        // post through each symbol, then from the last symbol to the end post.
                        for (int j = 0; j <= definedLine[i].Length; j++)
                        {
                            endPositionReferences.transform.position = j == definedLine[i].Length ? endPosition[i] : reelSymbolPosition[j][definedLine[i][j]];

                            Vector3 temp = j == 0 ? startPosition[i] : reelSymbolPosition[j - 1][definedLine[i][j - 1]];
                            CreateLinePart(lineHolder, i, j, new Vector3(temp.x, temp.y, startPosition[i].z), endPositionReferences);// Z axis need to be respective to their parent

                            CreateDotPart(dotHolder, i, j, endPositionReferences);
                        }
                    }
                    else
                    {
                        if (!fillChecker_start[i])
                        {
                            Debug.LogError("Start position not found : Line " + (i + 1));
                            DestroyImmediate(endPositionReferences);
                            DestroyImmediate(_linesHolder);
                            return;
                        }
                        if (fromLeft[i])
                        {
                            // A left-starting line with 5 reels gives 5 segments: post to reel 0,
                            // then reel 0 to 1, and so on up to reel 4.
                            for (int j = 0; j < definedLine[i].Length; j++)
                            {
                                endPositionReferences.transform.position = reelSymbolPosition[j][definedLine[i][j]];

                                Vector3 temp = j == 0 ? startPosition[i] : reelSymbolPosition[j - 1][definedLine[i][j - 1]];
                                CreateLinePart(lineHolder, i, j, new Vector3(temp.x, temp.y, startPosition[i].z), endPositionReferences);// Z axis need to be respective to their parent


                                CreateDotPart(dotHolder, i, j, endPositionReferences);
                            }
                        }
                        else
                        {
                            // A right-starting line walks the reels backwards, so the first
                            // segment joins the post to the last reel.
                            for (int j = definedLine[i].Length - 1; j >= 0; j--)
                            {
                                endPositionReferences.transform.position = reelSymbolPosition[j][definedLine[i][j]];

                                Vector3 temp = j == definedLine[i].Length - 1 ? startPosition[i] : reelSymbolPosition[j + 1][definedLine[i][j + 1]];
                                CreateLinePart(lineHolder, i, j, new Vector3(temp.x, temp.y, startPosition[i].z), endPositionReferences);// Z axis need to be respective to their parent


                                CreateDotPart(dotHolder, i, j, endPositionReferences);
                            }
                        }
                    }
                }
                dotHolder.transform.SetParent(lineHolder.transform, false);
                _winLine[i] = lineHolder;
                // Lines start with the current isActive value; SetAllLineActive applies later
                // changes.
                lineHolder.SetActive(isActive);

            }

            // The old holder is removed only after every line has been built, so an abort above
            // leaves the previous lines in place.
            if (linesHolder != null)
                DestroyImmediate(linesHolder);
            DestroyImmediate(endPositionReferences);

            //Destroy remains
            GameObject deleter;
            // GameObject.Find only returns active objects, so inactive leftovers named "WinLines"
            // survive this sweep. The new holder is still called "NewWinLines" here, so the sweep
            // cannot delete it.
            while ((deleter = GameObject.Find(lineHolderName)) != null)
            {
                DestroyImmediate(deleter);
            }

            // Rename back for later use
            _linesHolder.name = lineHolderName;
            // Renamed only after the sweep; renaming earlier would let the loop above destroy the
            // new lines.
            linesHolder = _linesHolder;

            //Store to reelLineManager
            winLine = _winLine;

            // ReelsLineManager now refers to the new line objects, indexed the same way as
            // definedLine.
            lineManager.reelsLine = winLine;
        }

        /// <summary>
        /// Colors reset because the old lines are destroyed first. During the rebuild SetColor then
        /// finds no earlier line to copy from, unless another active "WinLines" exists, and uses
        /// defaultColor.
        /// </summary>
        public virtual void ResetColor()
        {
            if (linesHolder == null)
                linesHolder = GameObject.Find(lineHolderName);
            DestroyImmediate(linesHolder);
            linesHolder = null;
            GenerateLine();
        }
        //Create Dot for Win Lines
        protected void CreateDotPart(GameObject dotHolder, int lineIndex, int partIndex, GameObject endPositionReferences)
        {
            if (dotPrefab != null)
            {
                GameObject linePart = Instantiate(dotPrefab);
                linePart.transform.SetParent(dotHolder.transform, false);
                linePart.transform.localScale = Vector3.one;
                linePart.transform.position = endPositionReferences.transform.position;

                // Zeroing local z keeps dots on the holder's plane whatever z the target symbol
                // had.
                linePart.transform.localPosition = new Vector3(linePart.transform.localPosition.x, linePart.transform.localPosition.y, 0);

                linePart.name = "dot_" + partIndex.ToString("00");

                SetColor(linePart.GetComponent<UnityEngine.UI.Image>(), lineIndex);
            }
        }

        protected void CreateLinePart(GameObject lineHolder, int lineIndex, int partIndex, Vector3 startWorldPosition, GameObject endPositionReferences)
        {
            GameObject linePart = Instantiate(linePrefab);
            linePart.transform.SetParent(lineHolder.transform, false);
            linePart.transform.localScale = Vector3.one;
            // Position is set before measuring so the part's localPosition already holds the start
            // point in the shared local space.
            linePart.transform.position = startWorldPosition; // Set any position first, because as RectTransform, the localscale tend to delay after its parent size been updated

            linePart.name = "part_" + partIndex.ToString("00");

            // Both positions are local to this object's space, as set up in GenerateLine; z is
            // dropped by the Vector2 conversion.
            Vector2 delta = endPositionReferences.transform.localPosition - linePart.transform.localPosition;


            // Example: a delta of (3, 4) gives an angle of about 53.13 degrees and a width of 5,
            // with the height fixed at defaultLineWidth.
            linePart.transform.eulerAngles = new Vector3(0,0, Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
            linePart.GetComponent<RectTransform>().sizeDelta = new Vector2(delta.magnitude, defaultLineWidth);

            SetColor(linePart.GetComponent<UnityEngine.UI.Image>(), lineIndex);
        }

        //Set Color based on object's color
        protected void SetColor(UnityEngine.UI.Image targetImage, int lineIndex)
        {
            //To avoid previous changes was not saved into _linesHolder, this function will retrienve another one from an existing one.
            if (this.winLine == null)
            {
                // No line array is cached, for example after a domain reload in the editor, so the
                // lines are rebuilt from the "WinLines" object in the scene.
                GetPreviousWinLine();
            }
            else
            {
                if (this.winLine.Length > lineIndex)
                    if (this.winLine[lineIndex] == null)
                    {
                        // A destroyed Unity object compares equal to null, so a stale entry left
                        // by ResetColor also triggers a fresh lookup.
                        GetPreviousWinLine();
                    }
            }


            //Quick reset
            targetImage.color = defaultColor;

            if (this.winLine != null)
                if (this.winLine.Length > lineIndex)
                    if (this.winLine[lineIndex] != null)
                    {

                        // Copies the color of the first child of the earlier line with the same
                        // index, so colors set by hand on an earlier generation carry over.
                        targetImage.color = this.winLine[lineIndex].transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color;
                    }
        }

        //Bypass to directly find the WinLines
        protected void GetPreviousWinLine()
        {
            // Rebuilds the array from the holder's children in sibling order, which matches the
            // Line_NN creation order.
            linesHolder = GameObject.Find(lineHolderName);
            if (linesHolder == null)
            {
                winLine = null;
                return;
            }

            // Any line count read this way may differ from definedLine.Length; SetColor's length
            // checks cover that.
            winLine = new GameObject[linesHolder.transform.childCount];
            for (int i = 0; i < linesHolder.transform.childCount; i++)
                winLine[i] = linesHolder.transform.GetChild(i).gameObject;
        }

        //Set Start Position for left and right
        protected bool SetStartingPosition(GameObject holder, bool fromleft)
        {
            // Each child's name is parsed as a 1-based line number, so "3" fills index 2. Names
            // beyond the defined line count are skipped, and a non-numeric name makes int.Parse
            // throw.
            for (int i = 0; i < holder.transform.childCount; i++)
            {
                GameObject child = holder.transform.GetChild(i).gameObject;
                int lineIndex = int.Parse(child.name) - 1;
                if (lineIndex < definedLine.Length)
                {
                    if (fillChecker_start[lineIndex])
                    {
                        Debug.LogError("Cannot have multiple starting position in a line. Line number : " + lineIndex);
                        // A second post for the same line aborts; GenerateLine then returns before
                        // building anything.
                        return false;//Double Start, not allowed
                    }
                    startPosition[lineIndex] = child.transform.position;
                    fillChecker_start[lineIndex] = true;
                    // Records which holder supplied the post, which decides the drawing direction
                    // in GenerateLine.
                    fromLeft[lineIndex] = fromleft;
                }
            }
            return true;
        }

        //Set Start Position for left and right
        protected bool Set2WayPosition(GameObject targetHolder, ref Vector3[] positionHolder, ref bool[] fillChecker)
        {
            // Same parsing as SetStartingPosition, but it fills whichever array is passed. Left
            // and right holders therefore track duplicates independently.
            for (int i = 0; i < targetHolder.transform.childCount; i++)
            {
                GameObject child = targetHolder.transform.GetChild(i).gameObject;
                int lineIndex = int.Parse(child.name) - 1;
                if (lineIndex < definedLine.Length)
                {
                    if (fillChecker[lineIndex])
                    {
                        Debug.LogError("Cannot have multiple starting/ending position in a line. Line number : " + lineIndex);
                        return false;//Double Start, not allowed
                    }
                    positionHolder[lineIndex] = child.transform.position;
                    fillChecker[lineIndex] = true;
                }
            }
            return true;
        }

        //Active/ disable Line
        public void SetAllLineActive()
        {
            //Make sure we have existing line
            if (winLine == null)
                GetPreviousWinLine();

            // After the lookup, winLine is still null when no "WinLines" exists, and then nothing
            // is changed.
            if (winLine != null)
            {
                for (int i = 0; i < winLine.Length; i++)
                    if (winLine[i] != null)
                        winLine[i].SetActive(isActive);
            }
        }

        public virtual void PlayLineNumberAnimation(int line)
        {
            if(lineNumber_Left[line] != null)
            {
                lineNumber_Left[line].GetComponent<Animator>().Play("Line_" + (line + 1));
            }

            if (lineNumber_Right[line] != null)
            {
                lineNumber_Right[line].GetComponent<Animator>().Play("Line_" + (line + 1));
            }
        }

        public virtual void StopLineNumberAnimation()
        {
            // Returns every label to its "Idle" state; null entries are skipped.
            if(lineNumber_Left.Length > 0)
            {
                for (int i = 0; i < lineNumber_Left.Length; i++)
                {
                    if (lineNumber_Left[i] != null)
                        lineNumber_Left[i].GetComponent<Animator>().Play("Idle");
                }
            }

            if (lineNumber_Right.Length > 0)
            {
                for (int i = 0; i < lineNumber_Right.Length; i++)
                {
                    if (lineNumber_Right[i] != null)
                        lineNumber_Right[i].GetComponent<Animator>().Play("Idle");
                }
            }
        }

        public virtual void PlayAllLineNumberAnimation()
        {
            if (lineNumber_Left.Length > 0)
            {
                for (int i = 0; i < lineNumber_Left.Length; i++)
                {
                    // The left array's length bounds both arrays, so the right array needs at
                    // least as many entries. No entry is null-checked here.
                    lineNumber_Left[i].GetComponent<Animator>().Play("Line_" + (i + 1));
                    lineNumber_Right[i].GetComponent<Animator>().Play("Line_" + (i + 1));
                }
            }
        }
    }
}
