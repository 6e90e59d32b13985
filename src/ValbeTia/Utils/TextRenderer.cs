/*
 * Puts UI Text, tk2dTextMesh and EasyFontTextMesh behind one text property. The GameObject
 * constructor and SetTextComponent pick the first of these the target carries. Assigning
 * textComponent stores the given component directly. Both paths clear all references first, so at
 * most one is set and it matches textType.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils{
	[System.Serializable]
	public class TextRenderer{
		public TextRenderer(){}
		public TextRenderer(GameObject target){
			SetTextComponent(target);
		}

		public Object textComponent{
			get{
				switch(textType){
					case TextType.UIText:return text_ui;
					case TextType.Tk2dTextMesh: return text_tk2d;
					case TextType.EasyFontTextMesh: return text_easyFont;
					default : return null;
				}
			}
			set{
				Reset();
				// Compares exact types, so a subclass of these components falls to the error
				// branch. The value must not be null, since GetType is called on it.
				if(value.GetType() == typeof(UnityEngine.UI.Text)){
					text_ui = (UnityEngine.UI.Text)value;
					textType = TextRenderer.TextType.UIText;
				}else
				if(value.GetType() == typeof(tk2dTextMesh)){
					text_tk2d = (tk2dTextMesh)value;
					textType = TextRenderer.TextType.Tk2dTextMesh;
				}else
				if(value.GetType() == typeof(EasyFontTextMesh)){
					text_easyFont = (EasyFontTextMesh)value;
					textType = TextRenderer.TextType.EasyFontTextMesh;
				}else{
					Debug.LogError("Value type is not a text component.");
					textType = TextType.Undefined;
				}
			}
		}


		// ===== for UI ===== 
		UnityEngine.UI.Text text_ui;
		// ===== for TK2D =====
		tk2dTextMesh text_tk2d ;
		// ===== for easyFont =====
		EasyFontTextMesh text_easyFont;
		TextType textType;
		private enum TextType{
			Undefined,
			UIText,
			Tk2dTextMesh,
			EasyFontTextMesh
		}

		/// <summary>
		/// Returns null and logs an error when no component is set.
		/// </summary>
		public string text{
			get{
				switch(textType){
					case TextType.UIText:return text_ui.text;
					case TextType.Tk2dTextMesh: return text_tk2d.text;
					case TextType.EasyFontTextMesh: return text_easyFont.Text;
					default : {
						Debug.LogError("Text Component is not set.");
						return null;
						}
				}
			}
			set{
				switch(textType){
					case TextType.UIText:text_ui.text = value;break;
					case TextType.Tk2dTextMesh: text_tk2d.text = value; break;
					case TextType.EasyFontTextMesh: text_easyFont.Text = value; break;
					default : Debug.LogError("Text Component is not set.");break;
				}
			}
		}
		private void Reset(){
			text_ui = null;
			text_tk2d = null;
			text_easyFont = null;
			textType = TextType.Undefined;
		}
		/// <summary>
		/// If several are present, UI Text wins, then tk2dTextMesh, then EasyFontTextMesh. With
		/// none, textType stays Undefined.
		/// </summary>
		public void SetTextComponent(GameObject target){
			Reset();
			if(target.GetComponent<UnityEngine.UI.Text>()!=null){
				text_ui = target.GetComponent<UnityEngine.UI.Text>();
				textType = TextType.UIText;
			}else
			if(target.GetComponent<tk2dTextMesh>()!=null){
				text_tk2d = target.GetComponent<tk2dTextMesh>();
				textType = TextType.Tk2dTextMesh;
			}else
			if(target.GetComponent<EasyFontTextMesh>()!=null){
				text_easyFont = target.GetComponent<EasyFontTextMesh>();
				textType = TextType.EasyFontTextMesh;
			}else{
				Debug.LogError("target GameObject does not have any type of text component.");
			}
		}
	}
}
