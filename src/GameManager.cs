using DragonBones;
using Saga;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Game scene root: builds the level held in levelDataValue from the data the editor saves (items
/// from Resources "perfabs/goods/", the target from "animator/enymy/", the ball "perfabs/hedgehog"),
/// starts the target and opens the level; HintShowStatus draws a bought hint once the target is
/// idle. Owns the "BeHit" child.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public GameStatus gameStatus;

    private void Awake()
    {
        Instance = this;
        // The new level waits and is not in a turn until it is built.
        gameStatus.gameState.Value = GameState.WaitToStart;
        gameStatus.turnState.Value = TurnState.NotInTurn;
    }

    private void Start()
    {
        LevelData levelData = DataManager.Instance.levelDataValue.prop.Value;
        foreach (ItemInfo info in levelData.items)
        {
            AddItem(info);
        }
        if (levelData.player != null)
        {
            GameObject ball = Spawn("hedgehog", "perfabs/");
            ball.transform.position = levelData.player.position;
            SetLayer(ball, levelData.player.layer);
        }
        AddTarget(levelData);
        // The spawned ball and items take the saved sound mute.
        AudioManager.ApplyMute();
        gameStatus.gameState.Value = GameState.InLevel;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// As ItemOperation.SetInfo: local layout, angle and layer; a physical item gets a dynamic body.
    /// </summary>
    private void AddItem(ItemInfo info)
    {
        GameObject go = Spawn(info.itemName, "perfabs/goods/", "perfabs/goods_db/");
        if (go == null)
        {
            return;
        }
        go.transform.localScale = info.localScale;
        go.transform.localPosition = info.position;
        go.transform.localEulerAngles = new Vector3(0, 0, info.angleZ);
        SetLayer(go, info.sortInLayer);
        if (info.isPhysical)
        {
            Rigidbody2D body = go.GetComponent<Rigidbody2D>();
            if (body == null)
            {
                body = go.AddComponent<Rigidbody2D>();
            }
            body.bodyType = RigidbodyType2D.Dynamic;
        }
        // BasicGraphics items show child 1 when physical and child 0 otherwise.
        if (go.CompareTag("BasicGraphics"))
        {
            go.transform.GetChild(0).gameObject.SetActive(!info.isPhysical);
            go.transform.GetChild(1).gameObject.SetActive(info.isPhysical);
        }
    }

    /// <summary>
    /// As TargetManager.CloneItem: world position, local scale, then the saved layer.
    /// </summary>
    private void AddTarget(LevelData levelData)
    {
        GameObject go = Spawn(levelData.target.name, "animator/enymy/");
        if (go == null)
        {
            return;
        }
        go.transform.position = levelData.target.position;
        go.transform.localScale = levelData.target.scale;
        SetLayer(go, levelData.target.layer);
        Worker worker = go.GetComponent<Worker>();
        if (worker != null)
        {
            worker.Init(levelData, gameStatus);
        }
        DanceAlienWorker dancer = go.GetComponent<DanceAlienWorker>();
        if (dancer != null)
        {
            dancer.Init(levelData, gameStatus);
        }
    }

    /// <summary>
    /// Clones the first Resources prefab of that name found in the folders under this root, keeping
    /// the template's name (no "(Clone)"), as the editor does.
    /// </summary>
    private GameObject Spawn(string itemName, params string[] folders)
    {
        foreach (string folder in folders)
        {
            GameObject prefab = Resources.Load<GameObject>(folder + itemName);
            if (prefab != null)
            {
                GameObject go = Instantiate(prefab, transform);
                go.name = itemName;
                go.SetActive(true);
                return go;
            }
        }
        Debug.LogWarning("GameManager: no prefab named " + itemName);
        return null;
    }

    /// <summary>
    /// As BaseInteractiveItemOperation.SetLayer: sorting group, first sprite and armature.
    /// </summary>
    private static void SetLayer(GameObject go, int sort)
    {
        SortingGroup group = go.GetComponent<SortingGroup>();
        if (group != null)
        {
            group.sortingOrder = sort;
        }
        SpriteRenderer sprite = go.GetComponentInChildren<SpriteRenderer>();
        if (sprite != null)
        {
            sprite.sortingOrder = sort;
        }
        UnityArmatureComponent armature = go.GetComponentInChildren<UnityArmatureComponent>();
        if (armature != null)
        {
            armature.sortingOrder = sort;
        }
    }
}
