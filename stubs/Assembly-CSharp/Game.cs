// Stands in for the game: the classes that the mod names, each doing the least that the mod needs.
using System.Reflection;
using UnityEngine;

public class Manager<T> : MonoBehaviour where T : Manager<T>
{
    public static T Instance;

    public Manager()
    {
        Instance = (T)this;
    }
}

public class CheckpointSaveInfo
{
    public int loadedLevelCheckpointIndex;
    public int loadedLevelDimension;
    public string loadedLevelName = "Level";
    public Vector2 loadedLevelPlayerPosition;
    public int mana;
    public int playerFacingDirection;
    public int playerLocationDimension;
    public string playerLocationSceneName = "Scene";

    public CheckpointSaveInfo()
    {
    }

    public CheckpointSaveInfo(CheckpointSaveInfo other)
    {
        foreach (FieldInfo field in typeof(CheckpointSaveInfo).GetFields())
            field.SetValue(this, field.GetValue(other));
    }
}

public class ProgressionManager : Manager<ProgressionManager>
{
    public CheckpointSaveInfo checkpointSaveInfo = new CheckpointSaveInfo();
    private CheckpointSaveInfo fastRetrySaveInfo;

    public CheckpointSaveInfo FastRetrySaveInfo => fastRetrySaveInfo;

    public void ClearFastRetryInfo() => fastRetrySaveInfo = null;

    public void SaveFastRetryCheckpoint(Vector2 position)
    {
        fastRetrySaveInfo = new CheckpointSaveInfo(checkpointSaveInfo);
        fastRetrySaveInfo.loadedLevelPlayerPosition = position;
    }
}

public class LevelManager : Manager<LevelManager>
{
    public void LoadToLastCheckpoint(bool first, bool second)
    {
        Manager<PlayerManager>.Instance.Player.transform.position =
            Manager<ProgressionManager>.Instance.checkpointSaveInfo.loadedLevelPlayerPosition;
        foreach (BreakableCollision wall in FindObjectsOfType<BreakableCollision>())
            wall.SendMessage("OnEnterRoom", true);
    }
}

public class PlayerManager : Manager<PlayerManager>
{
    public PlayerController Player;
}

public class PlayerController : MonoBehaviour
{
    private void LateUpdate()
    {
    }
}

public class InputManager : MonoBehaviour
{
    private void Start()
    {
    }
}

public class SaveManager : Manager<SaveManager>
{
    public static int Saves;

    public void Save(bool applySaveDelay)
    {
        Saves++;
    }
}

public class Checkpoint : MonoBehaviour
{
    public int checkpointIndex;

    private void OnTriggerStay2D(Collider2D collider)
    {
        UpdateSaveGameCheckpointData();
    }

    private void UpdateSaveGameCheckpointData()
    {
        CheckpointSaveInfo info = Manager<ProgressionManager>.Instance.checkpointSaveInfo;
        info.loadedLevelCheckpointIndex = checkpointIndex;
        info.loadedLevelPlayerPosition = transform.position;
        Manager<SaveManager>.Instance.Save(false);
    }
}

public class BreakableCollision : MonoBehaviour
{
    public bool repairOnEnterRoom;
    public bool broken;

    private void OnEnterRoom(bool teleportedInRoom)
    {
        if (repairOnEnterRoom)
            broken = false;
    }
}
