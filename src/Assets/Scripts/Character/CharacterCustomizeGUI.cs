/*
 * Draws the character customisation screen with Unity's immediate-mode GUI: a part-selector window
 * of previous/next rows, option windows opened from those rows, and OK and Cancel buttons that
 * leave for TitleLevel. Update places each open option window, and OnGUI then draws the windows
 * under the same conditions, so every drawn window has a position. Edits go straight into
 * target.playerAvater and are announced by BroadcastMessage on target as CharactorCustomizedPart,
 * CharactorCustomizedDesign or CharactorCustomizedColor, with no receiver required. menulist is
 * rebuilt on each OnGUI call from the named controls it draws.
 */
using UnityEngine;

[System.Serializable]
public class CharacterCustomizeGUI : MonoBehaviour
{
	/// <summary>
	/// Holds the part arrays (Face, frontHairs, tops, socks and so on) and the playerAvater record
	/// the menus read and write. Every window dereferences it, so it must be assigned before the
	/// first OnGUI call.
	/// </summary>
	public CharactorCustomize target;
	/// <summary>
	/// Used for the OK and Cancel buttons and the hint label. customSkinStatic below is used for
	/// the windows.
	/// </summary>
	public GUISkin customSkinDynamic;
	public GUISkin customSkinStatic;
	/// <summary>
	/// Both OK and Cancel load this level, through levelLoader when one is assigned and otherwise
	/// directly.
	/// </summary>
	public string TitleLevel;
	public Camera _camera;
	
	/// <summary>
	/// The show flags are set by the centre buttons in the selector rows. They are cleared by a
	/// window's × button, or by the false that PartOptions returns.
	/// </summary>
	private bool showFaceOption = false;
	private bool showHairOption = false;
	private bool showTopOption = false;
	private bool showTopsInnerOption = false;
	private bool showPantsOption = false;
	private bool showPantsInnerOption = false;
	private bool showShoesOption = false;
	private bool showSocksOption = false;
	private int OptionSize = 0;
	private bool OptionisForFace = false;
	private bool OptionisForSocks = false;
	private bool showOption = false;
	private bool transparentOuter = false;
	
	/// <summary>
	/// Optional. When it is null, OK and Cancel fall back to Application.LoadLevel.
	/// </summary>
	public LevelLoader levelLoader;
	
	/// <summary>
	/// Names of the controls given names with SetNextControlName, in the order they are drawn. It
	/// is reset to empty at the start of each OnGUI pass.
	/// </summary>
	private string[] menulist;
	
	/// <summary>
	/// Update uses this as a running count to pick each window's column, and OnGUI uses it as the
	/// window id (0 for the selector, then 1, 2 and so on).
	/// </summary>
	private int windowCount;
	
	/// <summary>
	/// Update rewrites these rectangles every frame, and GUILayout.Window replaces them with the
	/// size it laid out. A height of 10 therefore only acts as a minimum.
	/// </summary>
	private Rect partSelectorRect;
	private Rect FaceOptionRect;
	private Rect HairOptionRect;
	private Rect TopOptionRect;
	private Rect TopInnerOptionRect;
	private Rect PantsOptionRect;
	private Rect PantsInnerOptionRect;
	private Rect SocksOptionRect;
	private Rect ShoesOptionRect;
	
	
	/// <summary>
	/// Body of window 0. Each row has a "&lt;" arrow, a centre button that opens the matching
	/// option window, and a "&gt;" arrow. An arrow stores whatever target.changepart returns for
	/// that list, the current index and the direction, then broadcasts CharactorCustomizedPart.
	/// windowID is not read.
	/// </summary>
	public virtual void PartSelectorWindow(int windowID)
	{
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("Loader Menu");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		#region FAST SWITCHER
			GUILayout.BeginHorizontal();
				// The arrows are greyed out when the list has zero or one entries. GUI.enabled is
				// set back to true before the centre button, so the option window can still be
				// opened.
				GUI.enabled = target.Face.Length > 1;
				if( GUILayout.Button("<",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.face = target.changepart(target.Face,target.playerAvater.face,false);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
				GUI.enabled = true;

				// This names the next control for focus lookups and also records the name in
				// menulist.
				GUI.SetNextControlName("FaceButton");
				menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"FaceButton" });
				if( GUILayout.Button("Face",GUILayout.ExpandWidth(true)) )
					showFaceOption = true;
				
				GUI.enabled = target.Face.Length > 1;
				if( GUILayout.Button(">",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.face = target.changepart(target.Face,target.playerAvater.face,true);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			GUILayout.EndHorizontal();
		
		
			
		
			GUILayout.BeginHorizontal();
				GUI.enabled = target.frontHairs.Length > 1;
				if( GUILayout.Button("<",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.frontHair = target.changepart(target.frontHairs,target.playerAvater.frontHair,false);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			
				GUI.enabled = true;
				GUI.SetNextControlName("FrontHairButton");
				menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"FrontHairButton" });
				if( GUILayout.Button("Front Hair",GUILayout.ExpandWidth(true)) )
					showHairOption = true;
				
				GUI.enabled = target.frontHairs.Length > 1;
				if( GUILayout.Button(">",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.frontHair = target.changepart(target.frontHairs,target.playerAvater.frontHair,true);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			
			GUILayout.EndHorizontal();
			
			
			
			
			
			GUILayout.BeginHorizontal();
				GUI.enabled = target.sideHairs.Length > 1;
				if( GUILayout.Button("<",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.sideHair = target.changepart(target.sideHairs,target.playerAvater.sideHair,false);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			
				GUI.enabled = true;
				GUI.SetNextControlName("SideHairButton");
				menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"SideHairButton" });
				// All three hair rows open the same hair window, which edits the single hairColor
				// shared by front, side and rear hair.
				if( GUILayout.Button("Side Hair",GUILayout.ExpandWidth(true)) )
					showHairOption = true;
				
				GUI.enabled = target.sideHairs.Length > 1;
				if( GUILayout.Button(">",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.sideHair = target.changepart(target.sideHairs,target.playerAvater.sideHair,true);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			
			GUILayout.EndHorizontal();
			
			
			
			
			
			GUILayout.BeginHorizontal();
				GUI.enabled = target.rearHairs.Length > 1;
				if( GUILayout.Button("<",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.rearHair = target.changepart(target.rearHairs,target.playerAvater.rearHair,false);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			
				GUI.enabled = true;
				GUI.SetNextControlName("RearHairButton");
				menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"RearHairButton" });
				if( GUILayout.Button("Rear Hair",GUILayout.ExpandWidth(true)) )
					showHairOption = true;
				
				GUI.enabled = target.rearHairs.Length > 1;
				if( GUILayout.Button(">",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.rearHair = target.changepart(target.rearHairs,target.playerAvater.rearHair,true);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			
			GUILayout.EndHorizontal();
		
		
		
			GUILayout.BeginHorizontal();
				GUI.enabled = target.tops.Length > 1;
				if( GUILayout.Button("<",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.top.type = target.changepart(target.tops,target.playerAvater.top.type,false);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
					
					// When the newly chosen top does not use the skin material, its own _rColor,
					// _gColor and _bColor values become the main, sub and point colours, so its
					// option window starts from that part's colours. A skin-material part keeps
					// the previous colours and gets no option window.
					if(!target.tops[target.playerAvater.top.type].isSkinMat){
						target.playerAvater.top.mainColor = target.getcolorfrompart(target.tops,target.playerAvater.top.type,"_rColor");
						target.playerAvater.top.subColor = target.getcolorfrompart(target.tops,target.playerAvater.top.type,"_gColor");
						target.playerAvater.top.pointColor = target.getcolorfrompart(target.tops,target.playerAvater.top.type,"_bColor");
					}
				}
			
				GUI.enabled = true;
				GUI.SetNextControlName("TopButton");
				menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"TopButton" });
				if( GUILayout.Button("Tops",GUILayout.ExpandWidth(true)) )
					showTopOption = true;
				
				GUI.enabled = target.tops.Length > 1;
				if( GUILayout.Button(">",GUILayout.ExpandWidth(false)) )
				{
					// This is the same colour reset as the "<" arrow, but here the broadcast comes
					// after the colours are copied.
					target.playerAvater.top.type = target.changepart(target.tops,target.playerAvater.top.type,true);
					
					if(!target.tops[target.playerAvater.top.type].isSkinMat){
						target.playerAvater.top.mainColor = target.getcolorfrompart(target.tops,target.playerAvater.top.type,"_rColor");
						target.playerAvater.top.subColor = target.getcolorfrompart(target.tops,target.playerAvater.top.type,"_gColor");
						target.playerAvater.top.pointColor = target.getcolorfrompart(target.tops,target.playerAvater.top.type,"_bColor");
					}
					
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			
			GUILayout.EndHorizontal();
			
			
			
			GUILayout.BeginHorizontal();
				GUI.enabled = target.topsInner.Length > 1;
				if( GUILayout.Button("<",GUILayout.ExpandWidth(false)) )
				{
					// As with tops: change the part index, then take the part's three colours
					// unless it uses the skin material.
					target.playerAvater.topsInner.type = target.changepart(target.topsInner,target.playerAvater.topsInner.type,false);
						target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
					
					if(!target.topsInner[target.playerAvater.topsInner.type].isSkinMat){
						target.playerAvater.topsInner.mainColor = target.getcolorfrompart(target.topsInner,target.playerAvater.topsInner.type,"_rColor");
						target.playerAvater.topsInner.subColor = target.getcolorfrompart(target.topsInner,target.playerAvater.topsInner.type,"_gColor");
						target.playerAvater.topsInner.pointColor = target.getcolorfrompart(target.topsInner,target.playerAvater.topsInner.type,"_bColor");
					}
				}
			
				GUI.enabled = true;
				GUI.SetNextControlName("TopInnerButton");
				menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"TopInnerButton" });
				if( GUILayout.Button("Tops Inner",GUILayout.ExpandWidth(true)) )
					showTopsInnerOption = true;
				
				GUI.enabled = target.topsInner.Length > 1;
				if( GUILayout.Button(">",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.topsInner.type = target.changepart(target.topsInner,target.playerAvater.topsInner.type,true);
						
					if(!target.topsInner[target.playerAvater.topsInner.type].isSkinMat){
						target.playerAvater.topsInner.mainColor = target.getcolorfrompart(target.topsInner,target.playerAvater.topsInner.type,"_rColor");
						target.playerAvater.topsInner.subColor = target.getcolorfrompart(target.topsInner,target.playerAvater.topsInner.type,"_gColor");
						target.playerAvater.topsInner.pointColor = target.getcolorfrompart(target.topsInner,target.playerAvater.topsInner.type,"_bColor");
					}
					
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			GUILayout.EndHorizontal();
		
		
		
			GUILayout.BeginHorizontal();
				GUI.enabled = target.pants.Length > 1;
				if( GUILayout.Button("<",GUILayout.ExpandWidth(false)) )
				{
					// Pants follow the same pattern, with the broadcast sent after the colours are
					// copied.
					target.playerAvater.pants.type = target.changepart(target.pants,target.playerAvater.pants.type,false);
					
					if(!target.pants[target.playerAvater.pants.type].isSkinMat){
						target.playerAvater.pants.mainColor = target.getcolorfrompart(target.pants,target.playerAvater.pants.type,"_rColor");
						target.playerAvater.pants.subColor = target.getcolorfrompart(target.pants,target.playerAvater.pants.type,"_gColor");
						target.playerAvater.pants.pointColor = target.getcolorfrompart(target.pants,target.playerAvater.pants.type,"_bColor");
					}
					
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			
				GUI.enabled = true;
				GUI.SetNextControlName("PantsButton");
				menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"PantsButton" });
				if( GUILayout.Button("Pants",GUILayout.ExpandWidth(true)) )
					showPantsOption = true;
				
				GUI.enabled = target.pants.Length > 1;
				if( GUILayout.Button(">",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.pants.type = target.changepart(target.pants,target.playerAvater.pants.type,true);
					
					if(!target.pants[target.playerAvater.pants.type].isSkinMat){
						target.playerAvater.pants.mainColor = target.getcolorfrompart(target.pants,target.playerAvater.pants.type,"_rColor");
						target.playerAvater.pants.subColor = target.getcolorfrompart(target.pants,target.playerAvater.pants.type,"_gColor");
						target.playerAvater.pants.pointColor = target.getcolorfrompart(target.pants,target.playerAvater.pants.type,"_bColor");
					}
					
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			
			GUILayout.EndHorizontal();
			
			
			
			
			
			
			GUILayout.BeginHorizontal();
				GUI.enabled = target.pantsInner.Length > 1;
				if( GUILayout.Button("<",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.pantsInner.type = target.changepart(target.pantsInner,target.playerAvater.pantsInner.type,false);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
						
					if(!target.pantsInner[target.playerAvater.pantsInner.type].isSkinMat){
						target.playerAvater.pantsInner.mainColor = target.getcolorfrompart(target.pantsInner,target.playerAvater.pantsInner.type,"_rColor");
						target.playerAvater.pantsInner.subColor = target.getcolorfrompart(target.pantsInner,target.playerAvater.pantsInner.type,"_gColor");
						target.playerAvater.pantsInner.pointColor = target.getcolorfrompart(target.pantsInner,target.playerAvater.pantsInner.type,"_bColor");
					}
				}
			
				GUI.enabled = true;
				GUI.SetNextControlName("PantsInnerButton");
				menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"PantsInnerButton" });
				if( GUILayout.Button("Pants Inner",GUILayout.ExpandWidth(true)) )
					showPantsInnerOption = true;
				
				GUI.enabled = target.pantsInner.Length > 1;
				if( GUILayout.Button(">",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.pantsInner.type = target.changepart(target.pantsInner,target.playerAvater.pantsInner.type,true);
					
					if(!target.pantsInner[target.playerAvater.pantsInner.type].isSkinMat){
						target.playerAvater.pantsInner.mainColor = target.getcolorfrompart(target.pantsInner,target.playerAvater.pantsInner.type,"_rColor");
						target.playerAvater.pantsInner.subColor = target.getcolorfrompart(target.pantsInner,target.playerAvater.pantsInner.type,"_gColor");
						target.playerAvater.pantsInner.pointColor = target.getcolorfrompart(target.pantsInner,target.playerAvater.pantsInner.type,"_bColor");
					}
					
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			GUILayout.EndHorizontal();
		
		
		
			// Unlike the other rows, the socks arrows stay enabled whatever the list length. They
			// broadcast CharactorCustomizedDesign before CharactorCustomizedPart and leave the
			// socks colours untouched.
			GUILayout.BeginHorizontal();
				GUI.enabled = true;
				if( GUILayout.Button("<",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.socks.type = target.changepart(target.socks,target.playerAvater.socks.type,false);
					target.BroadcastMessage("CharactorCustomizedDesign",SendMessageOptions.DontRequireReceiver);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			
				GUI.enabled = true;
				GUI.SetNextControlName("SocksButton");
				menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"SocksButton" });
				if( GUILayout.Button("Socks",GUILayout.ExpandWidth(true)) )
					showSocksOption = true;
				
				if( GUILayout.Button(">",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.socks.type = target.changepart(target.socks,target.playerAvater.socks.type,true);
					target.BroadcastMessage("CharactorCustomizedDesign",SendMessageOptions.DontRequireReceiver);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
				}
			GUILayout.EndHorizontal();
		
		
		
			GUILayout.BeginHorizontal();
				// The shoes rows copy part colours after broadcasting, and the ">" arrow leaves
				// GUI.enabled set to this condition when the window body ends.
				GUI.enabled = target.shoes.Length > 1;
				if( GUILayout.Button("<",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.shoes.type = target.changepart(target.shoes,target.playerAvater.shoes.type,false);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);

					if(!target.shoes[target.playerAvater.shoes.type].isSkinMat){
						target.playerAvater.shoes.mainColor = target.getcolorfrompart(target.shoes,target.playerAvater.shoes.type,"_rColor");
						target.playerAvater.shoes.subColor = target.getcolorfrompart(target.shoes,target.playerAvater.shoes.type,"_gColor");
						target.playerAvater.shoes.pointColor = target.getcolorfrompart(target.shoes,target.playerAvater.shoes.type,"_bColor");
					}
				}
			
				GUI.enabled = true;
				GUI.SetNextControlName("ShoesButton");
				menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"ShoesButton" });
				if( GUILayout.Button("Shoes",GUILayout.ExpandWidth(true)) )
					showShoesOption = true;
				
				GUI.enabled = target.shoes.Length > 1;
				if( GUILayout.Button(">",GUILayout.ExpandWidth(false)) )
				{
					target.playerAvater.shoes.type = target.changepart(target.shoes,target.playerAvater.shoes.type,true);
					target.BroadcastMessage("CharactorCustomizedPart",SendMessageOptions.DontRequireReceiver);
					
					if(!target.shoes[target.playerAvater.shoes.type].isSkinMat){
						target.playerAvater.shoes.mainColor = target.getcolorfrompart(target.shoes,target.playerAvater.shoes.type,"_rColor");
						target.playerAvater.shoes.subColor = target.getcolorfrompart(target.shoes,target.playerAvater.shoes.type,"_gColor");
						target.playerAvater.shoes.pointColor = target.getcolorfrompart(target.shoes,target.playerAvater.shoes.type,"_bColor");
					}
				}
			GUILayout.EndHorizontal();
		#endregion
	}
	
	
	/// <summary>
	/// Builds the face option window: a skin-tone slider, eye colours and eyebrow colour. The ×
	/// button clears showFaceOption, so OnGUI stops drawing this window from its next pass.
	/// </summary>
	public virtual void FaceOptionWindow(){
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("Face Option Menu");
		GUILayout.FlexibleSpace();
		
		if( GUILayout.Button("×") )
			showFaceOption = false;
		
		GUILayout.EndHorizontal();
		
		#region SKIN COLOR
		GUILayout.Label("Skin Color");
		// The skin colour is a single float from 0 to 1, not an RGB colour.
		target.playerAvater.skinColor = GUILayout.HorizontalSlider( target.playerAvater.skinColor, 0, 1 );
		#endregion
		
		#region EYE & BROW COLOR
			GUI.SetNextControlName("OddEyeToggle");
			menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"OddEyeToggle" });
			// With Odd on, each eye gets its own chooser. With it off, only one chooser is shown.
			target.playerAvater.oddEye = GUILayout.Toggle(target.playerAvater.oddEye, "Odd");
		
			if(target.playerAvater.oddEye){
				GUILayout.Label("Left Eye Color");
				target.playerAvater.leftEyeColor = ColorChooser(target.playerAvater.leftEyeColor,"LeftEye");
				
				GUILayout.Label("Right Eye Color");
				target.playerAvater.rightEyeColor = ColorChooser(target.playerAvater.rightEyeColor,"RightEye");
			}else{
				GUILayout.Label("Eye Color");
				target.playerAvater.leftEyeColor = ColorChooser(target.playerAvater.leftEyeColor,"LeftEye");
				target.playerAvater.rightEyeColor = target.playerAvater.leftEyeColor;
			}
			
			GUILayout.Label("Eyebrow Color");
			// The eyebrow sliders get names from the "LeftBrow" prefix, for example LeftBrowRed.
			target.playerAvater.eyeBrowColor = ColorChooser(target.playerAvater.eyeBrowColor,"LeftBrow");
		#endregion
		
		// GUI.changed is true if any control in this pass changed a value. Any slider or toggle
		// edit therefore sends one CharactorCustomizedColor broadcast.
		if(GUI.changed)target.BroadcastMessage("CharactorCustomizedColor",SendMessageOptions.DontRequireReceiver);
	}
	public virtual void HairOptionWindow(){
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("Hair Option Menu");
		GUILayout.FlexibleSpace();
		
		if( GUILayout.Button("×") )
			showHairOption = false;
		
		GUILayout.EndHorizontal();
	
		GUILayout.Label("Hair Color");
		// There is one colour for all hair parts, and its sliders are named HairRed, HairGreen and
		// HairBlue.
		target.playerAvater.hairColor = ColorChooser(target.playerAvater.hairColor,"Hair");
		
		if(GUI.changed)target.BroadcastMessage("CharactorCustomizedColor",SendMessageOptions.DontRequireReceiver);
	}
	/// <summary>
	/// Shared body for the clothing option windows. It returns false only when × is pressed, and
	/// the caller stores that in its show flag. Otherwise it draws design arrows and three colour
	/// choosers that write into profData, then returns true. nam prefixes the title and control
	/// names, so "Pants" gives "Pants Design" and "PantsMainRed".
	/// </summary>
	public virtual bool PartOptions(string nam,partData[] list,PartCustomizeData profData){
		
		GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(nam + " Option Menu");
			GUILayout.FlexibleSpace();
		if( GUILayout.Button("×") ){
			// The horizontal group is closed before the early return so the layout groups stay
			// balanced for this event.
			GUILayout.EndHorizontal();
			return false;
		}
			
		GUILayout.EndHorizontal();
		
		GUI.SetNextControlName(nam + " Design");
		menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{nam + " Design" });
		
		GUILayout.BeginHorizontal();
			// The design arrows are enabled only when the selected part has more than one
			// objectTexture. profData.type must be a valid index into list.
			GUI.enabled = list[profData.type].objectTexture.Length > 1;
			if( GUILayout.Button("<") )
			{
				// changeDesign gets the selected part entry and the current design index and
				// returns the new design index. That index is stored and then announced as
				// CharactorCustomizedDesign.
				profData.design = target.changeDesign(list[profData.type],profData.design,false);
				target.BroadcastMessage("CharactorCustomizedDesign",SendMessageOptions.DontRequireReceiver);
			}
		
			// This is a label drawn in the button style. It looks like the arrows but does nothing
			// when clicked.
			GUILayout.Label("Design", "button");
				
		
			if( GUILayout.Button(">") )
			{
				profData.design = target.changeDesign(list[profData.type],profData.design,true);
				target.BroadcastMessage("CharactorCustomizedDesign",SendMessageOptions.DontRequireReceiver);
			}
		GUILayout.EndHorizontal();
		// This resets GUI.enabled, because the ">" arrow left it at the design-count condition and
		// the colour sliders below must stay usable.
		GUI.enabled = true;
		
		GUILayout.Label("Main Color");
		// The three choosers get distinct prefixes such as TopMain, TopSub and TopPoint, so their
		// slider names do not clash between windows.
		profData.mainColor = ColorChooser(profData.mainColor,nam + "Main");
		
		GUILayout.Label("Sub Color");
		profData.subColor = ColorChooser(profData.subColor,nam + "Sub");
		
		GUILayout.Label("Point Color");
		profData.pointColor = ColorChooser(profData.pointColor,nam + "Point");
		
		if(GUI.changed)target.BroadcastMessage("CharactorCustomizedColor",SendMessageOptions.DontRequireReceiver);
		return true;
	}
	
	/// <summary>
	/// Each part window wrapper passes its list and avatar record to PartOptions and stores the
	/// result in its show flag. Pressing × therefore hides the window from the next OnGUI pass.
	/// </summary>
	public virtual void TopOptionWindow(){
		showTopOption = PartOptions("Top",target.tops,target.playerAvater.top);
	}
	
	public virtual void TopInnerOptionWindow(){
		showTopsInnerOption = PartOptions("TopInner",target.topsInner,target.playerAvater.topsInner);
	}
	
	public virtual void PantsOptionWindow(){
		showPantsOption = PartOptions("Pants",target.pants,target.playerAvater.pants);
	}
	
	public virtual void PantsInnerOptionWindow(){
		showPantsInnerOption = PartOptions("PantsInner",target.pantsInner,target.playerAvater.pantsInner);
	}
	
	public virtual void SocksOptionWindow(){
		showSocksOption = PartOptions("Socks",target.socks,target.playerAvater.socks);
	}
	
	public virtual void ShoesOptionWindow(){
		showShoesOption = PartOptions("Shoes",target.shoes,target.playerAvater.shoes);
	}
	
	
	/// <summary>
	/// Recomputes window positions every frame, using the same conditions OnGUI uses to draw
	/// windows. The selector sits at (10,10), and each open option window takes the next 180-pixel
	/// column in a fixed order. For example, with face and pants open and pants not using the skin
	/// material, face gets x = 180 and pants gets x = 360. Positions set by GUILayout.Window are
	/// overwritten here.
	/// </summary>
	public virtual void Update(){
		windowCount = 0;
		
		partSelectorRect = new Rect(10, 10,160,10);
		
		if(showFaceOption){
			windowCount++;
			FaceOptionRect = new Rect(180*windowCount,10,160,10);
		}
		
		if(showHairOption){
			windowCount++;
			HairOptionRect = new Rect(180*windowCount,10,160,10);
		}
		
		// The prefix increment counts this window before multiplying, just as the separate
		// windowCount++ does for face and hair. This keeps the column numbers matching the window
		// ids in OnGUI.
		if(showTopOption && !target.tops[target.playerAvater.top.type].isSkinMat){
			TopOptionRect = new Rect(180*(++windowCount),10,160,10);
		}
		
		if(showTopsInnerOption && !target.topsInner[target.playerAvater.topsInner.type].isSkinMat){
			TopInnerOptionRect = new Rect(180*(++windowCount),10,160,10);
		}
		
		if(showPantsOption && !target.pants[target.playerAvater.pants.type].isSkinMat)
			PantsOptionRect = new Rect(180*(++windowCount),10,160,10);
		
		if(showPantsInnerOption && !target.pantsInner[target.playerAvater.pantsInner.type].isSkinMat)
			PantsInnerOptionRect = new Rect(180*(++windowCount),10,160,10);
		
		if(showSocksOption && !target.socks[target.playerAvater.socks.type].isSkinMat)
			SocksOptionRect = new Rect(180*(++windowCount),10,160,10);
		
		if(showShoesOption && !target.shoes[target.playerAvater.shoes.type].isSkinMat)
			ShoesOptionRect = new Rect(180*(++windowCount),10,160,10);
	}
	
	/// <summary>
	/// Draws the selector, then each open option window, then the OK and Cancel buttons. Window ids
	/// are assigned in the same order Update uses for columns. Nothing is drawn while a level load
	/// is in progress.
	/// </summary>
	public virtual void OnGUI(){
		GUI.skin = customSkinStatic;
		
		if(enabled && !LevelLoader.loadingNextLevel)
		{			
			// The list is emptied at the start of every call, because OnGUI runs more than once
			// per frame (at least for layout and repaint). Otherwise the names would pile up.
			menulist = new string[0];
			
			windowCount = 0;
			// The selector always gets id 0. Each open option window then takes the next id in the
			// fixed order below.
			partSelectorRect = GUILayout.Window(windowCount,partSelectorRect, PartSelectorWindow,"","box",new GUILayoutOption[]{});
			
			// The selector body can leave GUI.enabled false after the shoes row, so it is reset
			// here. Otherwise the windows and buttons below would be greyed out.
			GUI.enabled = true;
			
			if(showFaceOption){
				windowCount++;
				FaceOptionRect = GUILayout.Window(windowCount,FaceOptionRect, id => FaceOptionWindow(),"","box",new GUILayoutOption[]{});
			}
			if(showHairOption){
				windowCount++;
				HairOptionRect = GUILayout.Window(windowCount,HairOptionRect, id => HairOptionWindow(),"","box",new GUILayoutOption[]{});
			}
			// A part window is skipped while the selected part uses the skin material, even if its
			// flag is on. The flag stays set, so the window comes back once a non-skin part is
			// chosen.
			if(showTopOption && !target.tops[target.playerAvater.top.type].isSkinMat){
				windowCount++;
				TopOptionRect = GUILayout.Window(windowCount,TopOptionRect, id => TopOptionWindow(),"","box",new GUILayoutOption[]{});
			}
			if(showTopsInnerOption && !target.topsInner[target.playerAvater.topsInner.type].isSkinMat){
				windowCount++;
				TopInnerOptionRect = GUILayout.Window(windowCount,TopInnerOptionRect, id => TopInnerOptionWindow(),"","box",new GUILayoutOption[]{});
			}
			if(showPantsOption && !target.pants[target.playerAvater.pants.type].isSkinMat){
				windowCount++;
				PantsOptionRect = GUILayout.Window(windowCount,PantsOptionRect, id => PantsOptionWindow(),"","box",new GUILayoutOption[]{});
			}
			if(showPantsInnerOption && !target.pantsInner[target.playerAvater.pantsInner.type].isSkinMat){
				windowCount++;
				PantsInnerOptionRect = GUILayout.Window(windowCount,PantsInnerOptionRect, id => PantsInnerOptionWindow(),"","box",new GUILayoutOption[]{});
			}
			if(showSocksOption && !target.socks[target.playerAvater.socks.type].isSkinMat){
				windowCount++;
				SocksOptionRect = GUILayout.Window(windowCount,SocksOptionRect, id => SocksOptionWindow(),"","box",new GUILayoutOption[]{});
			}
			if(showShoesOption && !target.shoes[target.playerAvater.shoes.type].isSkinMat){
				windowCount++;
				ShoesOptionRect = GUILayout.Window(windowCount,ShoesOptionRect, id => ShoesOptionWindow(),"","box",new GUILayoutOption[]{});
			}
			
			
			GUI.skin = customSkinDynamic;
			
			GUI.SetNextControlName("StartButton");
			menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"StartButton" });
			// The OK button is placed from the screen size. At 1920x1080: x = 1920 - 1920/5.5 ≈
			// 1570.9, y = 1080 - 54 - 108 - 54 = 864, width = 1920/6 = 320 and height = 108
			// (integer division).
			if(GUI.Button(new Rect(Screen.width-(Screen.width/5.5F),Screen.height-(Screen.height/20)-(Screen.height/10)-(Screen.height/20),Screen.width/6,Screen.height/10),Trang.Localize("OK")))
			{
				// The profile is saved before loading, so the chosen look is stored before this
				// scene is left.
				target.SaveToGameProfile();
				
				if(levelLoader)levelLoader.LoadToNextLevel(TitleLevel);
				else Application.LoadLevel(TitleLevel);
			}
			
			GUI.Label(new Rect(0,Screen.height-60,600,60),"Press '<' or '>' to change part\nPress Center button to Open Color Editor");
			
			GUI.SetNextControlName("CancelButton");
			menulist = (string[])Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(string),menulist, new string[]{"CancelButton" });
			// At 1920x1080, Cancel sits at y = 1080 - 54 - 54 = 972 with height 54. It starts
			// where OK ends (864 + 108) and shares OK's x and width.
			if(GUI.Button(new Rect(Screen.width-(Screen.width/5.5F),Screen.height-(Screen.height/20)-(Screen.height/20),Screen.width/6,Screen.height/20),Trang.Localize("Cancel")))
			{
				// Instead of saving, this reloads the current profile through GameManager, then
				// loads the same TitleLevel as OK.
				GameManager.LoadCurrentProfile();
				
				if(levelLoader)levelLoader.LoadToNextLevel(TitleLevel);
				else Application.LoadLevel(TitleLevel);
			}
				
			
			
			// GUI.changed is true if any control drawn in this pass changed a value, and that
			// sends one more colour broadcast.
			if(GUI.changed)target.BroadcastMessage("CharactorCustomizedColor",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Uses an empty prefix, so the sliders are named just Red, Green and Blue.
	/// </summary>
	public virtual Color ColorChooser(Color col)
	{
		return ColorChooser(col,"");
	}
	
	/// <summary>
	/// Converts the VellatiaColor to a Color with ToColor, edits it, and builds a new VellatiaColor
	/// from the result. The caller must store the return value.
	/// </summary>
	public virtual VellatiaColor ColorChooser(VellatiaColor col, string guiName )
	{
		return new VellatiaColor(ColorChooser(col.ToColor(), guiName));
	}
	
	/// <summary>
	/// Draws three 0-to-1 sliders for red, green and blue, each named guiName plus the channel.
	/// Alpha is passed through unchanged. Color is a struct, so only the returned value carries the
	/// edit.
	/// </summary>
	public virtual Color ColorChooser(Color col,string guiName)
	{
		GUILayout.BeginHorizontal();
			GUILayout.Label("R", GUILayout.ExpandWidth(false));
			GUI.SetNextControlName(guiName + "Red");
			col.r = GUILayout.HorizontalSlider( col.r, 0, 1 );
		GUILayout.EndHorizontal();
	
		GUILayout.BeginHorizontal();
			GUILayout.Label("G", GUILayout.ExpandWidth(false));
			GUI.SetNextControlName(guiName + "Green");
			col.g = GUILayout.HorizontalSlider( col.g, 0, 1 );
		GUILayout.EndHorizontal();			
		
		GUILayout.BeginHorizontal();
			GUILayout.Label("B", GUILayout.ExpandWidth(false));
			GUI.SetNextControlName(guiName + "Blue");
			col.b = GUILayout.HorizontalSlider( col.b, 0, 1 );
		GUILayout.EndHorizontal();
		
		return col;
	}
}
