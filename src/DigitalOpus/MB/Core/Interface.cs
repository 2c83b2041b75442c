/*
 * Shared option enums, progress callbacks and three interfaces for the mesh and texture combiner.
 * MBVersionInterface gathers Unity calls on GameObjects, meshes, renderers and blend shapes behind
 * one contract. MB_ITextureCombinerPacker splits atlas building into steps that all receive the
 * same TexturePipelineData. CalculateAtlasRectangles yields AtlasPackingResult values, and
 * CreateAtlases takes one of them to fill the atlases array, so rectangles must exist before
 * atlases are made. TextureBlender lets per-shader code take part in blending texture pixels and
 * in copying non-texture material properties.
 */
using System.Collections;
using UnityEngine;

namespace DigitalOpus.MB.Core{
	public enum MB2_OutputOptions{
		bakeIntoSceneObject, //this doesn't create a prefab or save anything to the project. Just makes the scene object combined.
		bakeMeshAssetsInPlace,
		bakeIntoPrefab //this creates a prefab. Save this prefab for later use. The combiner workflow is [1. select source objects 2. create prefab 3. combine objects]. 
	}
	
    public enum MB2_ValidationLevel{
        none, //don't try to check any of the objects that will be combined. 
        quick, //checks that things are unlikely to go wrong (this is checked every time combine is pressed)
        robust //do some post-build checks and issue warnings about things that may not have worked as exepected
    }
    
    /// <summary>
    /// Levels are numbered in declaration order, from none = 0 up to trace = 5.
    /// </summary>
    public enum MB2_LogLevel{
        none,
        error,
        warn,
        info,
        debug,
        trace
    }
    
    public enum MB2_LightmapOptions {
        preserve_current_lightmapping, 
        ignore_UV2, 
        copy_UV2_unchanged, 
        generate_new_UV2_layout, 
        copy_UV2_unchanged_to_separate_rects
    }
    
    public enum MB2_PackingAlgorithmEnum{
        UnitysPackTextures,
        MeshBakerTexturePacker,
        MeshBakerTexturePacker_Fast,
        MeshBakerTexturePacker_Horizontal,
        MeshBakerTexturePacker_Vertical,
    }

    public enum MB_ObjsToCombineTypes{
        prefabOnly,
        sceneObjOnly,
        dontCare
    }

    /// <summary>
    /// Shares member names with MB2_OutputOptions but not their order: bakeIntoPrefab is 0 here and
    /// 2 there, so converting between the two enums must go by name, not by integer value.
    /// </summary>
    public enum MB_OutputOptions{
        bakeIntoPrefab,
        bakeMeshsInPlace,
        bakeTextureAtlasesOnly,
        bakeIntoSceneObject
    }

    public enum MB_RenderType{
        meshRenderer,
        skinnedMeshRenderer
    }

    public enum MB_TextureTilingTreatment{
        none,
        considerUVs,
        edgeToEdgeX,
        edgeToEdgeY,
        edgeToEdgeXY,
        unknown
    }

    public delegate void ProgressUpdateDelegate(string msg, float progress);
    public delegate bool ProgressUpdateCancelableDelegate(string msg, float progress);

    public interface MBVersionInterface{
        string version();
        int GetMajorVersion();
        int GetMinorVersion();
        bool GetActive(GameObject go);
        void SetActive(GameObject go, bool isActive);
        void SetActiveRecursively(GameObject go, bool isActive);
        UnityEngine.Object[] FindSceneObjectsOfType(System.Type t);
        bool IsRunningAndMeshNotReadWriteable(Mesh m);
        Vector2[] GetMeshUV3orUV4(Mesh m, bool get3, MB2_LogLevel LOG_LEVEL);
        void MeshClear(Mesh m, bool t);
        void MeshAssignUV3(Mesh m, Vector2[] uv3s);
        void MeshAssignUV4(Mesh m, Vector2[] uv4s);
        Vector4 GetLightmapTilingOffset(Renderer r);
        Transform[] GetBones(Renderer r);
        void OptimizeMesh(Mesh m);
        int GetBlendShapeFrameCount(Mesh m, int shapeIndex);
        float GetBlendShapeFrameWeight(Mesh m, int shapeIndex, int frameIndex);
        /// <summary>
        /// Returns nothing, so the frame's vertex, normal and tangent data go into the
        /// caller-supplied vs, ns and ts arrays.
        /// </summary>
        void GetBlendShapeFrameVertices(Mesh m, int shapeIndex, int frameIndex, Vector3[] vs, Vector3[] ns, Vector3[] ts);
        void ClearBlendShapes(Mesh m);
        /// <summary>
        /// Takes the same vs, ns and ts triple that GetBlendShapeFrameVertices fills, plus a name
        /// and weight, so a frame read from one mesh can be written to another.
        /// </summary>
        void AddBlendShapeFrame(Mesh m, string nm, float wt, Vector3[] vs, Vector3[] ns, Vector3[] ts);
        int MaxMeshVertexCount();
        void SetMeshIndexFormatAndClearMesh(Mesh m, int numVerts, bool vertices, bool justClearTriangles);
    }

    internal interface MB_ITextureCombinerPacker{
        /// <summary>
        /// This step and CreateAtlases both return IEnumerator, so they can be stepped as Unity
        /// coroutines while reporting through progressInfo.
        /// </summary>
        IEnumerator ConvertTexturesToReadableFormats(ProgressUpdateDelegate progressInfo,
            MB3_TextureCombiner.CombineTexturesIntoAtlasesCoroutineResult result,
            MB3_TextureCombinerPipeline.TexturePipelineData data,
            MB3_TextureCombiner combiner,
            MB2_EditorMethodsInterface textureEditorMethods,
            MB2_LogLevel LOG_LEVEL);
        /// <summary>
        /// Returns an array of layouts, while CreateAtlases accepts a single AtlasPackingResult, so
        /// the caller hands it one element of this array.
        /// </summary>
        AtlasPackingResult[] CalculateAtlasRectangles(MB3_TextureCombinerPipeline.TexturePipelineData data, bool doMultiAtlas, MB2_LogLevel LOG_LEVEL);
        IEnumerator CreateAtlases(ProgressUpdateDelegate progressInfo,
            MB3_TextureCombinerPipeline.TexturePipelineData data,
            MB3_TextureCombiner combiner,
            AtlasPackingResult packedAtlasRects,
            Texture2D[] atlases,
            MB2_EditorMethodsInterface textureEditorMethods,
            MB2_LogLevel LOG_LEVEL);
    }

    public interface TextureBlender{
        bool DoesShaderNameMatch(string shaderName);
        void OnBeforeTintTexture(Material sourceMat, string shaderTexturePropertyName);
        /// <summary>
        /// Maps one source pixel's color to a new color for the named shader property.
        /// </summary>
        Color OnBlendTexturePixel(string shaderPropertyName, Color pixelColor);
        bool NonTexturePropertiesAreEqual(Material a, Material b);
        void SetNonTexturePropertyValuesOnResultMaterial(Material resultMaterial);
        Color GetColorIfNoTexture(Material m, ShaderTextureProperty texPropertyName);
    }
}
