/*
 * Assembles a character from interchangeable parts, one chosen index per slot in playerAvater, and
 * bakes the visible meshes into a few combined skinned renderers. Awake loads the selection from
 * the game profile and clones every material. It then broadcasts the part, design and color
 * messages, which this component and its children receive. FinalizeModel collects each chosen
 * part's current renderers. Cloth meshes get their own renderer copies, and the rest are merged
 * into groups whose materials match by name. The packed flag then switches UpdateMaterials and
 * BreakSomePart from per-part work to combined-renderer work. Colors and flags can also round-trip
 * through PlayerPrefs keys and comma-separated strings.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class CharactorCustomize : MonoBehaviour
{
    /// <summary>
    /// Each part array is the list of options for one slot. playerAvater stores the chosen index
    /// (or .type) for the slot, and SetPart falls back to 0 when that index is out of range.
    /// </summary>
    public partData[] Face;
    public partData[] frontHairs;
    public partData[] sideHairs;
    public partData[] rearHairs;
    public partData[] tops;
    public partData[] topsInner;
    public partData[] pants;
    public partData[] pantsInner;
    public partData[] shoes;
    public partData[] socks;
    /// <summary>
    /// Extra renderers per body region, added by GetDefaultBrokenPart for each region the health
    /// manager reports broken.
    /// </summary>
    public ModelData defaultBrokenPart;
    /// <summary>
    /// Source materials. InitializeMat compares allMat entries against these by reference to decide
    /// which clones go into the matching *Instance arrays.
    /// </summary>
    public Material[] HairMat;
    public Material[] FaceMat;
    public Material[] SkinMat;
    /// <summary>
    /// InitializeMat fills these by appending clones. CharactorCustomizedPart may replace
    /// FaceMatInstance with the selected face's own instance materials. SkinColorIs tints the skin
    /// and face sets.
    /// </summary>
    public Material[] HairMatInstance;
    public Material[] FaceMatInstance;
    public Material[] SkinMatInstance;
    /// <summary>
    /// The current selection. Awake replaces it with the profile's avatar, and the Set* methods
    /// write clamped or normalised values back into it.
    /// </summary>
    public selectedData playerAvater;
    private Material optionTargetMat;
    private partData optionTargetpart;
    public AliceHealthManager healthManager;
    /// <summary>
    /// Every material to clone. matsInstance receives the clones in the same order, and
    /// FinalizeModel swaps renderer materials for clones whose names match.
    /// </summary>
    public Material[] allMat;
    /// <summary>
    /// Set while BreakSomePart waits for the end of the frame, so overlapping starts do nothing.
    /// </summary>
    private bool isBreakingParts;
    public Material[] matsInstance;
    /// <summary>
    /// Created on the first FinalizeModel as a child of this transform; it parents every generated
    /// renderer object.
    /// </summary>
    private GameObject combinerHolder;
    /// <summary>
    /// Reused across rebuilds and never shrunk. Entry i receives combine group i, and surplus
    /// entries from earlier builds stay disabled with no mesh.
    /// </summary>
    public SkinnedMeshRenderer[] combinedRenderer;
    /// <summary>
    /// One renderer per distinct cloth mesh, found again by mesh reference on later rebuilds
    /// instead of being recreated.
    /// </summary>
    public SkinnedMeshRenderer[] clothedRenderer;
    /// <summary>
    /// Makes UnLoadUnusedParts run at most once, and only when finalize is set.
    /// </summary>
    private bool finalized;
    /// <summary>
    /// Becomes true after the first FinalizeModel. From then on UpdateMaterials edits the combined
    /// renderers, and BreakSomePart is allowed to rebuild.
    /// </summary>
    private bool packed;
    /// <summary>
    /// Sampled at playerAvater.skinColor to give the color broadcast as SkinColorIs.
    /// </summary>
    public Gradient skinColorGrad;
    public bool finalize;
    /// <summary>
    /// CharactorCustomizedPart only rebuilds the combined model when this is true. Awake sets it
    /// after loading and cloning but before its broadcasts, so the part broadcast in Awake does
    /// build the model.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// For every slot, calls UnLoad on each option except the selected index, then asks Resources
    /// to free assets nothing references any more. It runs after FinalizeModel has built from the
    /// selected parts. An index outside its array matches no entry, so every option of that slot
    /// would be unloaded.
    /// </summary>
    public virtual void UnLoadUnusedParts()
    {
        var i = 0;
        for (; i < Face.Length; i++)
        {
            if (i != playerAvater.face)
            {
                Face[i].UnLoad();
            }
        }
        i = 0;
        for (; i < frontHairs.Length; i++)
        {
            if (i != playerAvater.frontHair)
            {
                frontHairs[i].UnLoad();
            }
        }
        i = 0;
        for (; i < sideHairs.Length; i++)
        {
            if (i != playerAvater.sideHair)
            {
                sideHairs[i].UnLoad();
            }
        }
        i = 0;
        for (; i < rearHairs.Length; i++)
        {
            if (i != playerAvater.rearHair)
            {
                rearHairs[i].UnLoad();
            }
        }
        i = 0;
        for (; i < tops.Length; i++)
        {
            if (i != playerAvater.top.type)
            {
                tops[i].UnLoad();
            }
        }
        i = 0;
        for (; i < pants.Length; i++)
        {
            if (i != playerAvater.pants.type)
            {
                pants[i].UnLoad();
            }
        }
        i = 0;
        for (; i < topsInner.Length; i++)
        {
            if (i != playerAvater.topsInner.type)
            {
                topsInner[i].UnLoad();
            }
        }
        i = 0;
        for (; i < pantsInner.Length; i++)
        {
            if (i != playerAvater.pantsInner.type)
            {
                pantsInner[i].UnLoad();
            }
        }
        i = 0;
        for (; i < shoes.Length; i++)
        {
            if (i != playerAvater.shoes.type)
            {
                shoes[i].UnLoad();
            }
        }
        i = 0;
        for (; i < socks.Length; i++)
        {
            if (i != playerAvater.socks.type)
            {
                socks[i].UnLoad();
            }
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Appends defaultBrokenPart's renderer arrays for each region whose IsBroken is true, in the
    /// order head, right arm, left arm, lower body, left leg, right leg. It returns an empty array
    /// when nothing is broken. For example, with the head and left leg broken, the result is the
    /// head renderers followed by the leftLeg renderers.
    /// </summary>
    public virtual SkinnedMeshRenderer[] GetDefaultBrokenPart(AliceHealthManager hm)
    {
        var defPart = new SkinnedMeshRenderer[0];
        if (hm.entireHealthData.Head.IsBroken())
        {
            defPart = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), defPart, defaultBrokenPart.head));
        }
        if (hm.entireHealthData.ArmRight.IsBroken())
        {
            defPart = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), defPart, defaultBrokenPart.rightArm));
        }
        if (hm.entireHealthData.ArmLeft.IsBroken())
        {
            defPart = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), defPart, defaultBrokenPart.leftArm));
        }
        if (hm.entireHealthData.BodyDown.IsBroken())
        {
            defPart = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), defPart, defaultBrokenPart.downBody));
        }
        if (hm.entireHealthData.LegLeft.IsBroken())
        {
            defPart = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), defPart, defaultBrokenPart.leftLeg));
        }
        if (hm.entireHealthData.LegRight.IsBroken())
        {
            defPart = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), defPart, defaultBrokenPart.rightLeg));
        }
        return defPart;
    }

    /// <summary>
    /// Coroutine that rebuilds the model once at the end of the frame. It does nothing before the
    /// first FinalizeModel or while a rebuild is pending. Because the flag is set before the yield,
    /// several starts within one frame still cause a single rebuild.
    /// </summary>
    public virtual IEnumerator BreakSomePart()
    {
        if (isBreakingParts || !packed)
        {
        }
        else
        {
            isBreakingParts = true;
            yield return new WaitForEndOfFrame();
            FinalizeModel();
            isBreakingParts = false;
        }
    }

    /// <summary>
    /// For each entry of allMat, creates an independent Material copy and appends it to
    /// matsInstance. It also appends that copy to the skin, face or hair instance list for every
    /// source entry it equals by reference. It then announces the copy with SetNewMat and hands it
    /// to every part's ApplyMaterial.
    /// </summary>
    public virtual void InitializeMat()
    {
        matsInstance = new Material[0];
        {
            var materialArray = allMat;
            var i = 0;
            for (var length = materialArray.Length; i < length; i++)
            {
                // A copy built with the Material constructor, so later color changes affect this
                // instance rather than the shared asset.
                matsInstance = (Material[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Material), matsInstance, new Material[] { new Material(materialArray[i]) }));
                var newMat = matsInstance[matsInstance.Length - 1];
                var j = 0;
                var materialArray2 = SkinMat;
                for (var length2 = materialArray2.Length; j < length2; j++)
                {
                    if (materialArray[i] == materialArray2[j])
                    {
                        SkinMatInstance = (Material[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Material), SkinMatInstance, new Material[] { newMat }));
                    }
                }
                var k = 0;
                var materialArray3 = FaceMat;
                for (var length3 = materialArray3.Length; k < length3; k++)
                {
                    if (materialArray[i] == materialArray3[k])
                    {
                        FaceMatInstance = (Material[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Material), FaceMatInstance, new Material[] { newMat }));
                    }
                }
                var l = 0;
                var materialArray4 = HairMat;
                for (var length4 = materialArray4.Length; l < length4; l++)
                {
                    if (materialArray[i] == materialArray4[l])
                    {
                        HairMatInstance = (Material[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Material), HairMatInstance, new Material[] { newMat }));
                    }
                }
                // Uses the default RequireReceiver option, so some component on this object or a
                // child must handle SetNewMat.
                BroadcastMessage("SetNewMat", newMat);
                {
                    // Every part in every slot, built afresh for each material so each part can
                    // pick up the new copy.
                    var partDataArray = (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), Face, frontHairs)), sideHairs)), rearHairs)), tops)), pants)), shoes)), socks)), topsInner)), pantsInner));
                    var n4 = 0;
                    for (var length5 = partDataArray.Length; n4 < length5; n4++)
                    {
                        partDataArray[n4].ApplyMaterial(newMat);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the visible model from the currently selected parts. Previous output is cleared
    /// first. Each renderer is then either routed to a cloth copy or grouped by material names, the
    /// groups are merged into combinedRenderer, and the final steps optionally unload unused parts
    /// and mark the model packed.
    /// </summary>
    public virtual void FinalizeModel()
    {
        // Sent without requiring a receiver, before any renderer is touched.
        BroadcastMessage("CharactorCustomizingPart", SendMessageOptions.DontRequireReceiver);
        if (!combinerHolder)
        {
            combinerHolder = new GameObject();
            combinerHolder.transform.parent = transform;
        }
        var alls = new SkinnedMeshRenderer[0];
        var combine = new combineParter[0];
        GameObject tempObject = null;
        SkinnedCloth cloth = null;
        var good = false;
        if (combinedRenderer == null)
        {
            combinedRenderer = new SkinnedMeshRenderer[0];
        }
        else
        {
            // These meshes were created by the merge step below, so they are destroyed here. The
            // renderers themselves are kept for reuse.
            var n = 0;
            var skinnedMeshRendererArray = combinedRenderer;
            for (var length = skinnedMeshRendererArray.Length; n < length; n++)
            {
                Destroy(skinnedMeshRendererArray[n].sharedMesh);
                skinnedMeshRendererArray[n].sharedMesh = null;
                skinnedMeshRendererArray[n].enabled = false;
            }
        }
        if (clothedRenderer == null)
        {
            clothedRenderer = new SkinnedMeshRenderer[0];
        }
        else
        {
            // Cloth renderers share the part's mesh rather than owning one, so they are only
            // disabled, not destroyed.
            var n2 = 0;
            var skinnedMeshRendererArray4 = clothedRenderer;
            for (var length2 = skinnedMeshRendererArray4.Length; n2 < length2; n2++)
            {
                skinnedMeshRendererArray4[n2].enabled = false;
            }
        }
        // With a health manager, each slot's GetCurrentPart receives it, and renderers for broken
        // regions are added. The slot order is the same in both branches, and the first renderer's
        // rootBone becomes the root bone of every generated renderer.
        if (healthManager)
        {
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, Face[playerAvater.face].GetCurrentPart(healthManager)));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, frontHairs[playerAvater.frontHair].GetCurrentPart(healthManager)));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, sideHairs[playerAvater.sideHair].GetCurrentPart(healthManager)));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, rearHairs[playerAvater.rearHair].GetCurrentPart(healthManager)));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, tops[playerAvater.top.type].GetCurrentPart(healthManager)));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, pants[playerAvater.pants.type].GetCurrentPart(healthManager)));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, topsInner[playerAvater.topsInner.type].GetCurrentPart(healthManager)));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, pantsInner[playerAvater.pantsInner.type].GetCurrentPart(healthManager)));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, shoes[playerAvater.shoes.type].GetCurrentPart(healthManager)));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, socks[playerAvater.socks.type].GetCurrentPart(healthManager)));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, GetDefaultBrokenPart(healthManager)));
        }
        else
        {
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, Face[playerAvater.face].GetCurrentPart()));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, frontHairs[playerAvater.frontHair].GetCurrentPart()));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, sideHairs[playerAvater.sideHair].GetCurrentPart()));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, rearHairs[playerAvater.rearHair].GetCurrentPart()));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, tops[playerAvater.top.type].GetCurrentPart()));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, pants[playerAvater.pants.type].GetCurrentPart()));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, topsInner[playerAvater.topsInner.type].GetCurrentPart()));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, pantsInner[playerAvater.pantsInner.type].GetCurrentPart()));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, shoes[playerAvater.shoes.type].GetCurrentPart()));
            alls = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), alls, socks[playerAvater.socks.type].GetCurrentPart()));
        }
        var n3 = 0;
        var skinnedMeshRendererArray6 = alls;
        for (var length3 = skinnedMeshRendererArray6.Length; n3 < length3; n3++)
        {
            // A renderer that has a SkinnedCloth is kept out of mesh merging and gets a renderer
            // of its own.
            cloth = (SkinnedCloth)(skinnedMeshRendererArray6[n3].gameObject.GetComponent(typeof(SkinnedCloth)));
            if (cloth)
            {
                good = false;
                var l = 0;
                var skinnedMeshRendererArray7 = clothedRenderer;
                // If a renderer for this exact mesh already exists from an earlier build, it is
                // re-enabled and the source is hidden instead of creating a duplicate.
                for (var length4 = skinnedMeshRendererArray7.Length; l < length4; l++)
                {
                    if (skinnedMeshRendererArray7[l].sharedMesh == skinnedMeshRendererArray6[n3].sharedMesh)
                    {
                        skinnedMeshRendererArray7[l].enabled = true;
                        skinnedMeshRendererArray6[n3].enabled = false;
                        good = true;
                        break;
                    }
                }
                if (good)
                {
                    continue;
                }
                // New cloth object under the holder. It copies the source's mesh, shadows, layer,
                // bones and light probe settings, and is kept updating off screen.
                tempObject = new GameObject(skinnedMeshRendererArray6[n3].gameObject.name);
                tempObject.transform.parent = combinerHolder.transform;
                var sk = (SkinnedMeshRenderer)(tempObject.AddComponent(typeof(SkinnedMeshRenderer)));
                sk.sharedMesh = skinnedMeshRendererArray6[n3].sharedMesh;
                sk.receiveShadows = skinnedMeshRendererArray6[n3].receiveShadows;
                sk.castShadows = skinnedMeshRendererArray6[n3].castShadows;
                sk.gameObject.layer = skinnedMeshRendererArray6[n3].gameObject.layer;
                sk.sharedMaterials = new Material[0];
                sk.enabled = true;
                sk.rootBone = alls[0].rootBone;
                sk.bones = skinnedMeshRendererArray6[n3].bones;
                sk.updateWhenOffscreen = true;
                sk.useLightProbes = skinnedMeshRendererArray6[n3].useLightProbes;
                sk.lightProbeAnchor = skinnedMeshRendererArray6[n3].lightProbeAnchor;
                var n6 = 0;
                var materialArray = skinnedMeshRendererArray6[n3].sharedMaterials;
                for (var length5 = materialArray.Length; n6 < length5; n6++)
                {
                    var n8 = 0;
                    var materialArray2 = matsInstance;
                    for (var length6 = materialArray2.Length; n8 < length6; n8++)
                    {
                        // Replaces each material with the clone of the same name, so the cloth
                        // copy uses the per-instance materials.
                        if (materialArray[n6].name == materialArray2[n8].name)
                        {
                            materialArray[n6] = materialArray2[n8];
                        }
                    }
                    // Strips the " (Instance)" suffix from the material object's own name, so
                    // "Skin (Instance)" becomes "Skin"; a null replacement removes the text.
                    materialArray[n6].name = materialArray[n6].name.Replace(" (Instance)", null);
                    sk.sharedMaterials = (Material[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Material), sk.sharedMaterials, new Material[] { materialArray[n6] }));
                }
                // Copies the simulation settings from the source cloth. The source renderer and
                // its cloth are then disabled so only the copy simulates and draws.
                var newCloth = (SkinnedCloth)(tempObject.AddComponent(typeof(SkinnedCloth)));
                newCloth.coefficients = cloth.coefficients;
                newCloth.worldAccelerationScale = cloth.worldAccelerationScale;
                newCloth.worldVelocityScale = cloth.worldVelocityScale;
                newCloth.bendingStiffness = cloth.bendingStiffness;
                newCloth.damping = cloth.damping;
                newCloth.selfCollision = cloth.selfCollision;
                newCloth.stretchingStiffness = cloth.stretchingStiffness;
                newCloth.thickness = cloth.thickness;
                newCloth.useGravity = cloth.useGravity;
                clothedRenderer = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), clothedRenderer, new SkinnedMeshRenderer[] { sk }));
                skinnedMeshRendererArray6[n3].enabled = false;
                cloth.enabled = false;
            }
            else
            {
                // Looks for an existing group whose material list contains, by name, every
                // material of this renderer. For example, group [Skin, Cloth] accepts a renderer
                // using only [Skin], while a renderer using [Skin, Hair] starts a new group.
                var tempcomb = (combineParter)(null);
                var combineInstance = new CombineInstance();
                var n10 = 0;
                var combineParterArray = combine;
                for (var length7 = combineParterArray.Length; n10 < length7; n10++)
                {
                    var n12 = 0;
                    var materialArray3 = skinnedMeshRendererArray6[n3].sharedMaterials;
                    for (var length8 = materialArray3.Length; n12 < length8; n12++)
                    {
                        good = false;
                        var n14 = 0;
                        var materialArray4 = combineParterArray[n10].materials;
                        for (var length9 = materialArray4.Length; n14 < length9; n14++)
                        {
                            if (materialArray4[n14].name == materialArray3[n12].name)
                            {
                                good = true;
                                break;
                            }
                        }
                        if (!good)
                        {
                            break;
                        }
                    }
                    if (good)
                    {
                        tempcomb = combineParterArray[n10];
                        break;
                    }
                }
                if (tempcomb == null)
                {
                    // A new group takes this renderer's materials and keeps it as prot, the
                    // prototype whose layer, shadows, light probe settings and materials the
                    // merged renderer copies.
                    combine = (combineParter[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(combineParter), combine, new combineParter[] { new combineParter() }));
                    tempcomb = combine[combine.Length - 1];
                    tempcomb.combine = new CombineInstance[0];
                    tempcomb.materials = skinnedMeshRendererArray6[n3].sharedMaterials;
                    tempcomb.bones = new Transform[0];
                    tempcomb.prot = skinnedMeshRendererArray6[n3];
                }
                // Only the mesh is set. The transform is never read because CombineMeshes below is
                // called with useMatrices false.
                combineInstance.mesh = skinnedMeshRendererArray6[n3].sharedMesh;
                tempcomb.combine = (CombineInstance[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(CombineInstance), tempcomb.combine, new CombineInstance[] { combineInstance }));
                // Bones are appended in the same order as meshes, so the group's bone list lines
                // up with the order its meshes are merged in.
                tempcomb.bones = (Transform[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Transform), tempcomb.bones, skinnedMeshRendererArray6[n3].bones));
                skinnedMeshRendererArray6[n3].enabled = false;
            }
        }
        // Adds renderers until there is at least one per group. Leftovers from a larger earlier
        // build stay disabled from the clearing step.
        while (combinedRenderer.Length < combine.Length)
        {
            tempObject = new GameObject();
            tempObject.transform.parent = combinerHolder.transform;
            combinedRenderer = (SkinnedMeshRenderer[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(SkinnedMeshRenderer), combinedRenderer, new SkinnedMeshRenderer[] { (SkinnedMeshRenderer)(tempObject.AddComponent(typeof(SkinnedMeshRenderer))) }));
        }
        for (var i = 0; i < combine.Length; i++)
        {
            combinedRenderer[i].sharedMesh = new Mesh();
            // Merges the group's meshes with submeshes merged and without applying transforms.
            combinedRenderer[i].sharedMesh.CombineMeshes(combine[i].combine, true, false);
            combinedRenderer[i].gameObject.layer = combine[i].prot.gameObject.layer;
            combinedRenderer[i].sharedMaterials = new Material[0];
            var n15 = 0;
            var materialArray5 = combine[i].prot.sharedMaterials;
            for (var length10 = materialArray5.Length; n15 < length10; n15++)
            {
                var n17 = 0;
                var materialArray6 = matsInstance;
                for (var length11 = materialArray6.Length; n17 < length11; n17++)
                {
                    // Each prototype material is swapped for the clone of the same name, and its
                    // suffix is stripped as in the cloth path.
                    if (materialArray5[n15].name == materialArray6[n17].name)
                    {
                        materialArray5[n15] = materialArray6[n17];
                    }
                }
                materialArray5[n15].name = materialArray5[n15].name.Replace(" (Instance)", null);
                combinedRenderer[i].sharedMaterials = (Material[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Material), combinedRenderer[i].sharedMaterials, new Material[] { materialArray5[n15] }));
            }
            if (Debug.isDebugBuild)
            {
                // Debug builds only: names the renderer object after the prototype's first
                // material so the groups are easy to tell apart.
                combinedRenderer[i].name = combine[i].prot.sharedMaterial.name;
            }
            combinedRenderer[i].enabled = true;
            combinedRenderer[i].receiveShadows = combine[i].prot.receiveShadows;
            combinedRenderer[i].castShadows = combine[i].prot.castShadows;
            combinedRenderer[i].rootBone = alls[0].rootBone;
            combinedRenderer[i].bones = combine[i].bones;
            combinedRenderer[i].updateWhenOffscreen = true;
            combinedRenderer[i].useLightProbes = combine[i].prot.useLightProbes;
            combinedRenderer[i].lightProbeAnchor = combine[i].prot.lightProbeAnchor;
        }
        // Unloading happens only after every selected mesh has been baked in, and only on the
        // first finalize.
        if (finalize)
        {
            if (!finalized)
            {
                UnLoadUnusedParts();
                finalized = true;
            }
        }
        packed = true;
    }

    /// <summary>
    /// The order matters: the selection must be loaded and the materials cloned before the
    /// broadcasts apply parts, designs and colors. initialized is raised first, so the part
    /// broadcast also builds the combined model.
    /// </summary>
    public virtual void Awake()
    {
        initialized = false;
        playerAvater = new selectedData();
        LoadFromGameProfile();
        InitializeMat();
        initialized = true;
        BroadcastMessage("CharactorCustomizedPart", SendMessageOptions.DontRequireReceiver);
        BroadcastMessage("CharactorCustomizedDesign", SendMessageOptions.DontRequireReceiver);
        BroadcastMessage("CharactorCustomizedColor", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Falls back to a fresh selectedData when the profile holds no avatar, logging that defaults
    /// are used.
    /// </summary>
    public virtual void LoadFromGameProfile()
    {
        if (GameManager.profileData.avater != null)
        {
            playerAvater = (selectedData)(GameManager.profileData.avater.GetHardCopy());
        }
        else
        {
            playerAvater = new selectedData();
            Debug.Log("Failed to load.. use defaults");
        }
    }

    /// <summary>
    /// Increments the profile's renew counter, stores the current selection, then writes the
    /// profile out.
    /// </summary>
    public virtual void SaveToGameProfile()
    {
        ++GameManager.profileData.renew;
        GameManager.profileData.SetAvater(playerAvater);
        GameManager.SaveCurrentProfile();
    }

    /// <summary>
    /// For each clothing slot whose chosen part does not use the skin material, _rColor, _gColor
    /// and _bColor hold the main, sub and point colors. Each applycolor call either pushes the
    /// stored color or reads the part's color back into playerAvater. Hair color comes only from
    /// the front-hair part's _Color. Eye and brow colors use the face part's three channels.
    /// </summary>
    public virtual void CharactorCustomizedColor()
    {
        if (!tops[playerAvater.top.type].isSkinMat)
        {
            playerAvater.top.mainColor = applycolor(tops, playerAvater.top.type, playerAvater.top.mainColor, "_rColor");
            playerAvater.top.subColor = applycolor(tops, playerAvater.top.type, playerAvater.top.subColor, "_gColor");
            playerAvater.top.pointColor = applycolor(tops, playerAvater.top.type, playerAvater.top.pointColor, "_bColor");
        }
        if (!pants[playerAvater.pants.type].isSkinMat)
        {
            playerAvater.pants.mainColor = applycolor(pants, playerAvater.pants.type, playerAvater.pants.mainColor, "_rColor");
            playerAvater.pants.subColor = applycolor(pants, playerAvater.pants.type, playerAvater.pants.subColor, "_gColor");
            playerAvater.pants.pointColor = applycolor(pants, playerAvater.pants.type, playerAvater.pants.pointColor, "_bColor");
        }
        if (!topsInner[playerAvater.topsInner.type].isSkinMat)
        {
            playerAvater.topsInner.mainColor = applycolor(topsInner, playerAvater.topsInner.type, playerAvater.topsInner.mainColor, "_rColor");
            playerAvater.topsInner.subColor = applycolor(topsInner, playerAvater.topsInner.type, playerAvater.topsInner.subColor, "_gColor");
            playerAvater.topsInner.pointColor = applycolor(topsInner, playerAvater.topsInner.type, playerAvater.topsInner.pointColor, "_bColor");
        }
        if (!pantsInner[playerAvater.pantsInner.type].isSkinMat)
        {
            playerAvater.pantsInner.mainColor = applycolor(pantsInner, playerAvater.pantsInner.type, playerAvater.pantsInner.mainColor, "_rColor");
            playerAvater.pantsInner.subColor = applycolor(pantsInner, playerAvater.pantsInner.type, playerAvater.pantsInner.subColor, "_gColor");
            playerAvater.pantsInner.pointColor = applycolor(pantsInner, playerAvater.pantsInner.type, playerAvater.pantsInner.pointColor, "_bColor");
        }
        if (!shoes[playerAvater.shoes.type].isSkinMat)
        {
            playerAvater.shoes.mainColor = applycolor(shoes, playerAvater.shoes.type, playerAvater.shoes.mainColor, "_rColor");
            playerAvater.shoes.subColor = applycolor(shoes, playerAvater.shoes.type, playerAvater.shoes.subColor, "_gColor");
            playerAvater.shoes.pointColor = applycolor(shoes, playerAvater.shoes.type, playerAvater.shoes.pointColor, "_bColor");
        }
        // Broadcast so that SkinColorIs on this object and on children receives the gradient
        // color.
        BroadcastMessage("SkinColorIs", skinColorGrad.Evaluate(playerAvater.skinColor));
        playerAvater.hairColor = applycolor(frontHairs, playerAvater.frontHair, playerAvater.hairColor, "_Color");
        playerAvater.leftEyeColor = applycolor(Face, playerAvater.face, playerAvater.leftEyeColor, "_rColor");
        playerAvater.rightEyeColor = applycolor(Face, playerAvater.face, playerAvater.rightEyeColor, "_gColor");
        playerAvater.eyeBrowColor = applycolor(Face, playerAvater.face, playerAvater.eyeBrowColor, "_bColor");
        if (!socks[playerAvater.socks.type].isSkinMat)
        {
            playerAvater.socks.mainColor = applycolor(socks, playerAvater.socks.type, playerAvater.socks.mainColor, "_rColor");
            playerAvater.socks.subColor = applycolor(socks, playerAvater.socks.type, playerAvater.socks.subColor, "_gColor");
            playerAvater.socks.pointColor = applycolor(socks, playerAvater.socks.type, playerAvater.socks.pointColor, "_bColor");
        }
    }

    /// <summary>
    /// Hides every option, then shows one per slot. Clamped indices are written back into
    /// playerAvater. Face materials follow the chosen face. The combined model is rebuilt only once
    /// initialized is true.
    /// </summary>
    public virtual void CharactorCustomizedPart()
    {
        var n = 0;
        var partDataArray = GetAllPartData();
        for (var length = partDataArray.Length; n < length; n++)
        {
            partDataArray[n].HidePart();
        }
        playerAvater.face = SetPart(Face, playerAvater.face);
        playerAvater.frontHair = SetPart(frontHairs, playerAvater.frontHair);
        playerAvater.sideHair = SetPart(sideHairs, playerAvater.sideHair);
        playerAvater.rearHair = SetPart(rearHairs, playerAvater.rearHair);
        playerAvater.top.type = SetPart(tops, playerAvater.top.type);
        playerAvater.pants.type = SetPart(pants, playerAvater.pants.type);
        playerAvater.topsInner.type = SetPart(topsInner, playerAvater.topsInner.type);
        playerAvater.pantsInner.type = SetPart(pantsInner, playerAvater.pantsInner.type);
        playerAvater.shoes.type = SetPart(shoes, playerAvater.shoes.type);
        playerAvater.socks.type = SetPart(socks, playerAvater.socks.type);
        // Only replaces the face material sets when the chosen face provides them; otherwise the
        // earlier sets stay.
        if (Face[playerAvater.face].targetMaterials != null)
        {
            FaceMat = Face[playerAvater.face].targetMaterials;
        }
        if (Face[playerAvater.face].targetMaterialsInstance != null)
        {
            FaceMatInstance = Face[playerAvater.face].targetMaterialsInstance;
            // Each renderer of the chosen face receives OnBecameVisible, with no receiver
            // required.
            foreach (var faceRenderer in Face[playerAvater.face].objects)
                faceRenderer.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
        }
        if (initialized)
        {
            FinalizeModel();
        }
    }

    /// <summary>
    /// Each clothing slot's design index is passed through the chosen part's SetDesign, and the
    /// value it returns is stored.
    /// </summary>
    public virtual void CharactorCustomizedDesign()
    {
        playerAvater.top.design = SetDesign(tops[playerAvater.top.type], playerAvater.top.design);
        playerAvater.pants.design = SetDesign(pants[playerAvater.pants.type], playerAvater.pants.design);
        playerAvater.topsInner.design = SetDesign(topsInner[playerAvater.topsInner.type], playerAvater.topsInner.design);
        playerAvater.pantsInner.design = SetDesign(pantsInner[playerAvater.pantsInner.type], playerAvater.pantsInner.design);
        playerAvater.shoes.design = SetDesign(shoes[playerAvater.shoes.type], playerAvater.shoes.design);
        playerAvater.socks.design = SetDesign(socks[playerAvater.socks.type], playerAvater.socks.design);
    }

    /// <summary>
    /// Replaces every material whose name equals mat.name with mat. Once packed, it edits the
    /// combined renderers' arrays and assigns each array back to its renderer. Before that, it
    /// edits each part's instance materials and reapplies them. The name test runs before mat's
    /// suffix is stripped, so only entries with exactly the incoming name are replaced.
    /// </summary>
    public virtual void UpdateMaterials(Material mat)
    {
        if (packed)
        {
            var n = 0;
            var skinnedMeshRendererArray = combinedRenderer;
            for (var length = skinnedMeshRendererArray.Length; n < length; n++)
            {
                var n2 = 0;
                var materialArray = skinnedMeshRendererArray[n].sharedMaterials;
                for (var length2 = materialArray.Length; n2 < length2; n2++)
                {
                    if (materialArray[n2].name == mat.name)
                    {
                        materialArray[n2] = mat;
                        materialArray[n2].name = materialArray[n2].name.Replace(" (Instance)", string.Empty);
                        // Logs each replacement with the renderer name and both material names.
                        print(skinnedMeshRendererArray[n].name + "  " + materialArray[n2].name + " is " + mat.name);
                    }
                }
                skinnedMeshRendererArray[n].sharedMaterials = materialArray;
            }
        }
        else
        {
            var n3 = 0;
            var partDataArray = GetAllPartData();
            for (var length3 = partDataArray.Length; n3 < length3; n3++)
            {
                var n4 = 0;
                var materialArray2 = partDataArray[n3].targetMaterialsInstance;
                for (var length4 = materialArray2.Length; n4 < length4; n4++)
                {
                    if (materialArray2[n4].name == mat.name)
                    {
                        materialArray2[n4] = mat;
                        materialArray2[n4].name = materialArray2[n4].name.Replace(" (Instance)", string.Empty);
                        partDataArray[n3].ApplyMaterial(materialArray2[n4]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Concatenates every slot in this order: Face, frontHairs, sideHairs, rearHairs, tops, pants,
    /// shoes, topsInner, pantsInner, socks.
    /// </summary>
    public virtual partData[] GetAllPartData()
    {
        return (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), (partData[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(partData), Face, frontHairs)), sideHairs)), rearHairs)), tops)), pants)), shoes)), topsInner)), pantsInner)), socks));
    }

    /// <summary>
    /// Sets _Color on every skin instance and every face instance material.
    /// </summary>
    public virtual void SkinColorIs(Color color)
    {
        var materialArray = (Material[])(Boo.Lang.Runtime.RuntimeServices.AddArrays(typeof(Material), SkinMatInstance, FaceMatInstance));
        var i = 0;
        for (var length = materialArray.Length; i < length; i++)
        {
            materialArray[i].SetColor("_Color", color);
        }
    }

    /// <summary>
    /// Splits on commas and parses the first four fields as r, g, b and a; any extra fields are
    /// ignored. For example, "1,0.5,0,1" gives (1, 0.5, 0, 1), while "1,0.5" gives a transparent
    /// black Color. The two branches return different types, so callers must check which one they
    /// got.
    /// </summary>
    public static object LoadColorFromString(string s)
    {
        var strArray = s.Split(new char[] { char.Parse(",") });
        if (strArray.Length >= 4)
        {
            return (new VellatiaColor(UnityBuiltins.parseFloat(strArray[0]), UnityBuiltins.parseFloat(strArray[1]), UnityBuiltins.parseFloat(strArray[2]), UnityBuiltins.parseFloat(strArray[3])));
        }
        return (new Color(0, 0, 0, 0));
    }

    /// <summary>
    /// Writes r,g,b,a joined by commas, the layout LoadColorFromString reads back.
    /// </summary>
    public static string ColorToString(Color c)
    {
        return ("" + c.r + "," + c.g + "," + c.b + "," + c.a);
    }

    public static string ColorToString(VellatiaColor c)
    {
        return ("" + c.r + "," + c.g + "," + c.b + "," + c.a);
    }

    /// <summary>
    /// An index below 0 or at or beyond the length is reset to 0 before that option is shown. For
    /// example, 7 with four options becomes 0. The caller stores the returned index.
    /// </summary>
    public virtual int SetPart(partData[] list, int i)
    {
        if (i < 0 || i >= list.Length)
        {
            i = 0;
        }
        list[i].ShowPart();
        return i;
    }

    public virtual int SetDesign(partData partdata, int i)
    {
        return (partdata.SetDesign(i));
    }

    /// <summary>
    /// Alpha works as a "color chosen" flag. At 0.5 or above, the color is pushed into the part and
    /// returned unchanged. Below that, the part's current value is returned instead, so a stored
    /// color with alpha 0 is replaced by what the part already has.
    /// </summary>
    public virtual VellatiaColor applycolor(partData partdata, VellatiaColor color, string settingName)
    {
        if (!(color.a >= 1.0f/2))
        {
            return (getcolorfrompart(partdata, settingName));
        }
        else
        {
            partdata.SetColor(settingName, color.ToColor());
            return (color);
        }
    }

    public virtual VellatiaColor applycolor(partData[] partdata, int i, VellatiaColor color, string settingName)
    {
        if (!(color.a >= 1.0f/2))
        {
            return (getcolorfrompart(partdata, i, settingName));
        }
        else
        {
            partdata[i].SetColor(settingName, color.ToColor());
            return (color);
        }
    }

    /// <summary>
    /// Parts using the skin material report opaque black instead of reading a channel.
    /// </summary>
    public virtual VellatiaColor getcolorfrompart(partData partdata, string settingName)
    {
        if (partdata.isSkinMat)
        {
            return (new VellatiaColor(Color.black));
        }
        else
        {
            return (new VellatiaColor(partdata.GetColor(settingName)));
        }
    }

    public virtual VellatiaColor getcolorfrompart(partData[] partdata, int i, string settingName)
    {
        if (partdata[i].isSkinMat)
        {
            return (new VellatiaColor(Color.black));
        }
        else
        {
            return (new VellatiaColor(partdata[i].GetColor(settingName)));
        }
    }

    /// <summary>
    /// A default with alpha 0.5 or above always wins. Otherwise the saved PlayerPrefs color is used
    /// when its alpha reaches 0.5, and the default is used when it does not. The result is a Color
    /// returned as object.
    /// </summary>
    public virtual object setcolor(Color defaultcolor, string settingName)
    {
        object color = null;
        if (!(defaultcolor.a >= 1.0f/2))
        {
            if (!(loadcolor(settingName).a >= 1.0f/2))
            {
                color = defaultcolor;
            }
            else
            {
                color = loadcolor(settingName);
            }
        }
        else
        {
            color = defaultcolor;
        }
        return (color);
    }

    /// <summary>
    /// Reads the four floats saved under the setting name plus "_r", "_g", "_b" and "_a". When any
    /// key is missing it returns black with alpha 0, which setcolor treats as no saved color.
    /// </summary>
    public virtual Color loadcolor(string settingName)
    {
        var loaded = (new Color());
        if (hascolor(settingName))
        {
            loaded.r = PlayerPrefs.GetFloat(settingName + "_r");
            loaded.g = PlayerPrefs.GetFloat(settingName + "_g");
            loaded.b = PlayerPrefs.GetFloat(settingName + "_b");
            loaded.a = PlayerPrefs.GetFloat(settingName + "_a");
        }
        else
        {
            loaded = Color.black;
            loaded.a = 0;
        }
        return (loaded);
    }

    public virtual void savecolor(string settingName, Color newcolor)
    {
        PlayerPrefs.SetFloat(settingName + "_r", newcolor.r);
        PlayerPrefs.SetFloat(settingName + "_g", newcolor.g);
        PlayerPrefs.SetFloat(settingName + "_b", newcolor.b);
        // Alpha is always saved as 1 whatever newcolor holds, so a saved color always counts as
        // set when loaded through setcolor.
        PlayerPrefs.SetFloat(settingName + "_a", 1.0f);
    }

    /// <summary>
    /// Stored as 1 or 0 under the setting name.
    /// </summary>
    public virtual void saveboolean(string settingName, bool data)
    {
        if (data)
        {
            PlayerPrefs.SetInt(settingName, 1);
        }
        else
        {
            PlayerPrefs.SetInt(settingName, 0);
        }
    }

    /// <summary>
    /// True only when the stored int equals 1. A missing key reads as 0, so it gives false.
    /// </summary>
    public virtual bool loadboolean(string settingName)
    {
        object value = null;
        value = PlayerPrefs.GetInt(settingName);
        return ((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(value, 1) ? 1 : 0) != 0);
    }

    /// <summary>
    /// Requires all four channel keys, checked in order, stopping at the first one missing.
    /// </summary>
    public virtual bool hascolor(string settingName)
    {
        var has = PlayerPrefs.HasKey(settingName + "_r");
        if (has)
        {
            has = PlayerPrefs.HasKey(settingName + "_g");
        }
        if (has)
        {
            has = PlayerPrefs.HasKey(settingName + "_b");
        }
        if (has)
        {
            has = PlayerPrefs.HasKey(settingName + "_a");
        }
        return (has);
    }

    /// <summary>
    /// Steps the design index by one and wraps with Mathf.Repeat over the texture count. For
    /// example, going back from 0 with three textures gives Repeat(-1, 3) = 2. The part's SetDesign
    /// has the final say on the returned value.
    /// </summary>
    public virtual int changeDesign(partData partdata, int i, bool addtive)
    {
        if (addtive)
        {
            i = (int)(Mathf.Repeat(i + 1, partdata.objectTexture.Length));
        }
        else
        {
            i = (int)(Mathf.Repeat(i - 1, partdata.objectTexture.Length));
        }
        return (partdata.SetDesign(i));
    }

    /// <summary>
    /// Steps once, then keeps stepping in the same direction while the landed option is not
    /// enabled, for at most Length - 1 extra steps. For example, with four options moving forward
    /// from 1, where 2 and 3 are disabled and 0 is enabled, it returns 0. If every option is
    /// disabled, it ends back on the starting index.
    /// </summary>
    public virtual int changepart(partData[] list, int i, bool addtive)
    {
        if (addtive)
        {
            i = (int)(Mathf.Repeat(i + 1, list.Length));
        }
        else
        {
            i = (int)(Mathf.Repeat(i - 1, list.Length));
        }
        for (var n = 1; n < list.Length && !list[i].isEnable; n++)
        {
            i = stepPart(list, i, addtive);
        }
        return (i);
    }

    /// <summary>
    /// One wrapping step forward or back over the list.
    /// </summary>
    private int stepPart(partData[] list, int i, bool addtive)
    {
        if (addtive)
        {
            i = (int)(Mathf.Repeat(i + 1, list.Length));
        }
        else
        {
            i = (int)(Mathf.Repeat(i - 1, list.Length));
        }
        return (i);
    }

    public virtual void Main()
    {

    }


}
