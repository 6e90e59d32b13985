/*
 * Builds a grid of UI diagrams in the scene, one per payline of the first SlotMachineCore found,
 * each numbered by its line. GenerateAllWinPattern first destroys any objects still carrying the
 * temporary build names. It then creates a root under this object and calls CreateSinglePattern
 * once per line definition. Each pattern is placed in rows of patternPerRow, centred on the root.
 * The finished root is assigned to patternHolder, whose setter removes older grids before adopting
 * the new one. Every child is renamed once built, so the temporary names only survive a run that
 * stops midway.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;

namespace ValbeTia.Utils{
	[ExecuteInEditMode]
	public class PaytablePaylineGenerator : MonoBehaviour {
		private SlotMachineCore _slotMachine;
		/// <summary>
		/// Looks up the first SlotMachineCore in the scene on first use and caches it; it is looked
		/// up again whenever the cache is null.
		/// </summary>
		private SlotMachineCore slotMachine{
			get{
				if(_slotMachine==null){
					_slotMachine = FindObjectOfType<SlotMachineCore>();
				}
				return _slotMachine;
			}
		}

		private GameObject _patternHolder;
		private GameObject patternHolder{
			get{
				if(_patternHolder == null){
					_patternHolder = GameObject.Find("WinLinePattern");
				}
				return _patternHolder;
			}
			// Destroys the cached holder and every other active object named "WinLinePattern"
			// before renaming the new root. The rename must come last, or the Find loop would also
			// destroy the new root.
			set{
				DestroyImmediate(_patternHolder);
				GameObject prefab;
				while((prefab = GameObject.Find("WinLinePattern"))!=null){
					DestroyImmediate(prefab);
				}
				value.name = "WinLinePattern";
				_patternHolder = value;
			}
		}
		
		[Space(15)]
		public Vector2 overallScale = Vector2.one;
		[Space(5)]
		public Vector2 patternDistance = Vector2.one*100;
		/// <summary>
		/// Used as a divisor and modulus in GenerateAllWinPattern, which refuses values below 1.
		/// </summary>
		public int patternPerRow = 5;

		[Header("WinPattern")]
		public float cellSize = 20;
		public float cellSpacing = 4;
		public float borderSize = 4;
		[Space(5)]
		public Color patternBackgroundColor = Color.gray;
		public Color winningCellColor = Color.yellow;
		public Color otherCellColor = Color.black;

		[Header("WinLineText")]
		public float textSpaceFromPattern = 4;
		public int fontSize = 80;
		public Color textColor = Color.white;

		public void GenerateAllWinPattern(){
			if(patternPerRow < 1){
				Debug.LogError("patternPerRow cannot smaller than 1.");
				return;
			}

			GameObject node;
			// Delete all nodes;
			{
				while((node = GameObject.Find("PaytablePayline_NewPattern")) != null){
					DestroyImmediate(node);
				}
				while((node = GameObject.Find("PaytablePayline_newBg")) != null){
					DestroyImmediate(node);
				}
				while((node = GameObject.Find("PaytablePayline_newCell")) != null){
					DestroyImmediate(node);
				}
				while((node = GameObject.Find("PaytablePayline_newNumberText")) != null){
					DestroyImmediate(node);
				}
			}

			// Each entry is one payline, with one row index per reel column; CreateSinglePattern
			// reads it by column.
			int[][] lineDefinition = slotMachine.LineDefinition();

			GameObject root = new GameObject("PaytablePayline_NewPattern");
			root.transform.SetParent(gameObject.transform,false);
			root.AddComponent<RectTransform>().sizeDelta = Vector2.zero;
			root.transform.localPosition = Vector3.zero;
			root.transform.localRotation = Quaternion.identity;
			root.transform.localScale = Vector3.one;
			
			// Calculation
			int numberOfRow = lineDefinition.Length/patternPerRow +  (lineDefinition.Length % patternPerRow > 0 ? 1 : 0);
			// Centre of the top-left pattern, chosen so the grid is centred on the root. With 5
			// per row, 5 rows and a distance of 100, it is (-200, 200).
			Vector2 startPosition = new Vector2((patternPerRow-1)*-patternDistance.x , (numberOfRow-1)*patternDistance.y)/2;
			// Centres a partial last row on its own. With 22 lines at 5 per row, 2 remain, giving
			// -50, so they sit at -50 and +50. A full last row uses the same x as the other rows.
			float lastRowOffset = lineDefinition.Length % patternPerRow > 0 ? (lineDefinition.Length % patternPerRow - 1) * patternDistance.x / -2 : startPosition.x;

			// Create
			for(int i = 0;i<lineDefinition.Length;i++){
				GameObject pattern = CreateSinglePattern(i+1,lineDefinition[i]);
				pattern.name = "Line-"+(i+1).ToString("00");
				pattern.transform.SetParent(root.transform,false);
				// Position calculate
				int row = i / patternPerRow;
				int col = i - row*patternPerRow;
				pattern.transform.localPosition = new Vector3(
					(row==numberOfRow-1 ? lastRowOffset : startPosition.x) + col*patternDistance.x,
					startPosition.y + row*-patternDistance.y,
					0
				);
			}
			// Applied after all children are placed, so patternDistance and every cell scale
			// together.
			root.transform.localScale = new Vector3(overallScale.x,overallScale.y,1);
			// Going through the setter deletes earlier grids and renames this root to
			// "WinLinePattern".
			patternHolder = root;
		}
		
		/// <summary>
		/// pattern must hold at least as many entries as the machine has columns. Each value is a
		/// row index where 0 is the top row.
		/// </summary>
		public GameObject CreateSinglePattern(int lineNumber,int[] pattern){
			GameObject root = new GameObject();
			RectTransform rootRT = root.AddComponent<RectTransform>();
			rootRT.sizeDelta = Vector2.zero;

			int _rows = slotMachine.Rows();
			int _cols = slotMachine.Cols();

			// Create background
			GameObject adaptor = new GameObject("PaytablePayline_newBg");
			adaptor.AddComponent<Image>();
			adaptor.transform.SetParent(root.transform,false);
			adaptor.transform.localPosition = Vector3.zero;
			// Width is the cells plus the gaps between them plus a border on both sides. With 5
			// columns, a cell of 20, spacing 4 and border 4, that is 100 + 16 + 8 = 124.
			adaptor.GetComponent<RectTransform>().sizeDelta = new Vector2 (_cols*cellSize+(_cols-1)*cellSpacing+borderSize*2  , _rows*cellSize+(_rows-1)*cellSpacing + borderSize*2);
			adaptor.GetComponent<Image>().color =  patternBackgroundColor;

			// Create cell of background
			float adaptorSize = cellSize + cellSpacing;
			// Centre of the bottom-left cell. With 5 columns and a step of 24, x starts at -48, so
			// the columns run from -48 to 48.
			Vector2 firstCellPosition = new Vector2(_cols-1,_rows-1)*-adaptorSize/2;
			for (int c = 0; c < _cols; c++) {
				for(int r = 0; r<_rows;r++){
					GameObject cell = new GameObject("PaytablePayline_newCell");
					cell.AddComponent<Image>();
					cell.transform.SetParent(adaptor.transform,false);
					cell.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize,cellSize);
					cell.transform.localPosition = new Vector3(firstCellPosition.x + c*adaptorSize , firstCellPosition.y + r*adaptorSize);
					// r counts upward from the bottom, so it is flipped to match pattern's
					// top-down indices. With 3 rows, a value of 0 lights r = 2, the top cell.
					cell.GetComponent<Image>().color = pattern[c] ==  (_rows-1)-r ? winningCellColor : otherCellColor;
					cell.name = "Cell";
				}	
			}

			// Create number text
			GameObject textGO = new GameObject("PaytablePayline_newNumberText");
			Text pTextUI = textGO.AddComponent<Text>();
			RectTransform pTextRT = textGO.GetComponent<RectTransform>();

			textGO.transform.SetParent(root.transform,false);
			// A right pivot puts the number's right edge textSpaceFromPattern left of the
			// background. For a 124-wide background and a spacing of 4, that is x = -66.
			pTextRT.pivot = new Vector2(1,0.5f);
			pTextRT.localPosition = new Vector3(-adaptor.GetComponent<RectTransform>().sizeDelta.x/2-textSpaceFromPattern,0,0);
			// Halves the rendered size, so the text appears at half of fontSize.
			pTextRT.localScale = Vector3.one/2;

			pTextUI.text = lineNumber.ToString();
			pTextUI.alignment = TextAnchor.MiddleRight;
			pTextUI.horizontalOverflow = HorizontalWrapMode.Overflow;
			pTextUI.verticalOverflow = VerticalWrapMode.Overflow;
			pTextUI.fontSize = fontSize;
			pTextUI.color = textColor;

			adaptor.name = "Image_Bg";
			textGO.name = "Text_Number";

			return root;
		}
	}
}
