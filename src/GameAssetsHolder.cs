/*
 * Scene-wide holder of sprites, a mesh, materials, prefabs and a layer mask assigned in the
 * Inspector; other code reaches it through the static Get, as SideConnector does for its connector
 * sprites.
 */
using UnityEngine;

public class GameAssetsHolder : MonoBehaviour {


    /// <summary>
    /// Found lazily with FindObjectOfType on the first Get and cached; if no holder exists, Get
    /// returns null and searches again next time.
    /// </summary>
    private static GameAssetsHolder instance = null;

    public Sprite CUBE_SPRITE;
    public Sprite BLOCK_FEATURE_ROTATOR;
    public Sprite BLOCK_FEATURE_MOVER;


    /// <summary>
    /// SideConnector.Activate picks one of these three by connector type.
    /// </summary>
    public Sprite CONNECTOR_TYPE_DOT;
    public Sprite CONNECTOR_TYPE_SQUARE;
    public Sprite CONNECTOR_TYPE_X;
    public Sprite FIELD_DESTROYED;

    public Mesh voxelBlockULMesh;

    public Transform cubeTypeBlockPrefab;

	public Material voxelBlockULMaterial;
    public Material voxelBlockLMaterial;
    public Material voxelBlockMMaterial;
    public Material voxelBlockSMaterial;
    public Material voxelBlockUSMaterial;
	public Material voxelBlockMaterial;
    public Material voxelBlockMaterialWhite;
    public Material voxelBlockMaterialPink;
    public Material voxelBlockGravitableMaterial;
    public Material voxelBlockSelectedMaterial;
	public Material insideSphereOrangeMaterial;
	public Material insideSphereBlueMaterial;
    public Material insideSphereDarkMaterial;

	public Transform aimPointerPrefab;
	public Transform movePointerPrefab;

    public LayerMask dimLayerMask;

    public static GameAssetsHolder Get() {
        if (GameAssetsHolder.instance == null) {
            GameAssetsHolder.instance = (GameAssetsHolder)FindObjectOfType(typeof(GameAssetsHolder));
        }
        return instance;
    }

    void Awake () {

    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
