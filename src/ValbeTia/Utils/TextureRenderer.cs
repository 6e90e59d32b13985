/*
 * Puts SpriteRenderer, UI Image and tk2dSprite behind one color property. The GameObject
 * constructor and SetRendererComponent pick the first of these the target carries. Assigning
 * textureComponent stores the given component directly. Both paths clear all references first, so
 * at most one is set and it matches textureType. The color accessors dispatch on that type and log
 * an error when it is Undefined.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils{
	public class TextureRenderer{
		public TextureRenderer(){}
		public TextureRenderer(GameObject target){
			SetRendererComponent(target);
		}
		/// <summary>
		/// Returns null when no component is set.
		/// </summary>
		public Object textureComponent{
			get{
				switch(textureType){
					case TextureType.SpriteRenderer: return texture_sr;
					case TextureType.Image:	return texture_image;
					case TextureType.Tk2dSprite: return texture_tk2d;
					default: return null;
				}
			}
			set{
				Reset();
				// Matches exact types only, so a subclass is rejected. The value must not be null,
				// since GetType is called on it.
				if(value.GetType() == typeof(UnityEngine.SpriteRenderer)){
					texture_sr = (UnityEngine.SpriteRenderer)value;
					textureType = TextureRenderer.TextureType.SpriteRenderer;
				}else
				if(value.GetType() == typeof(UnityEngine.UI.Image)){
					texture_image = (UnityEngine.UI.Image)value;
					textureType = TextureRenderer.TextureType.Image;
				}else
				if(value.GetType() == typeof(tk2dSprite)){
					texture_tk2d = (tk2dSprite)value;
					textureType = TextureRenderer.TextureType.Tk2dSprite;
				}else{
					Debug.LogError("Value type is not a texture renderer component.");
					textureType = TextureType.Undefined;
				}
			}
		}


		private UnityEngine.SpriteRenderer texture_sr;
		private UnityEngine.UI.Image		texture_image;
		private 			tk2dSprite 		texture_tk2d ;
		TextureType textureType;
		private enum TextureType{
			Undefined,
			SpriteRenderer,
			Image,
			Tk2dSprite
		}

		private Color _color;
		public Color color{
			get{
				switch(textureType){
					case TextureType.SpriteRenderer:return texture_sr.color;
					case TextureType.Image: return texture_image.color;
					case TextureType.Tk2dSprite: return texture_tk2d.color;
					// Returns default(Color), all channels zero, after logging.
					default : { Debug.LogError("Texture Component is not set.");return default(Color);}
				}
			}
			set{
				switch(textureType){
					case TextureType.SpriteRenderer:texture_sr.color = value;break;
					case TextureType.Image: texture_image.color = value; break;
					case TextureType.Tk2dSprite: texture_tk2d.color = value; break;
					default : Debug.LogError("Texture Component is not set.");break;
				}
			}
		}

		private void Reset(){
			texture_sr = null;
			texture_image = null;
			texture_tk2d = null;
			textureType = TextureType.Undefined;
		}

		/// <summary>
		/// If several are present, SpriteRenderer wins, then Image, then tk2dSprite. With none,
		/// textureType stays Undefined and color access logs errors.
		/// </summary>
		public void SetRendererComponent(GameObject target){
			Reset();
			if(target.GetComponent<UnityEngine.SpriteRenderer>()!=null){
				texture_sr = target.GetComponent<UnityEngine.SpriteRenderer>();
				textureType = TextureType.SpriteRenderer;
			}else
			if(target.GetComponent<UnityEngine.UI.Image>()!=null){
				texture_image = target.GetComponent<UnityEngine.UI.Image>();
				textureType = TextureType.Image;
			}else
			if(target.GetComponent<tk2dSprite>()!=null){
				texture_tk2d = target.GetComponent<tk2dSprite>();
				textureType = TextureType.Tk2dSprite;
			}else{
				Debug.LogError("target GameObject does not have any type of texture renderer component.");
			}
		}
	}
}
