/*
 * Writes and restores the whole game through SharpSerializer. Save gathers each subsystem's save
 * object into one SaveData and serializes it. Load deserializes it, rebuilds map locations from a
 * prefab and hands each part back to its subsystem. The autosave goes to save.xml under the
 * persistent data path, while F5 and F9 save and load manualSave.xml in the working directory.
 */
using System.IO;
using Polenter.Serialization;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    public GameObject locationPrefab;

    public static bool loadGame;

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.F5))
        {
            Save(true);
        }
        
        // The current locations and their connection lines are destroyed first, so the file's
        // locations replace them instead of being added alongside.
        if(Input.GetKeyDown(KeyCode.F9) && File.Exists("manualSave.xml"))
        {

            ConnectionLine[] lines = FindObjectsOfType(typeof(ConnectionLine)) as ConnectionLine[];
            foreach(ConnectionLine line in lines)
            {
                Destroy(line.gameObject);
            }

            foreach(Location loc in MapGenerator.locations)
            {
                Destroy(loc.gameObject);
            }
            MapGenerator.locations.Clear();

            // The delay lets Unity finish the deferred Destroy calls before new objects are
            // created. Invoke finds LoadManual by its name string, so renaming that method breaks
            // this key.
            Invoke("LoadManual", 0.5f);
        }
    }

    /// <summary>
    /// Only the autosave file is removed, which the win and loss paths call.
    /// </summary>
    public static void DeleteSaveGame()
    {
        string path = Application.persistentDataPath + "/save.xml";
        if(File.Exists(path))
        {
            File.Delete(path);
        }
    }

    public static void Save(bool manualSave = false)
    {
        SharpSerializer serializer = new SharpSerializer();
        SaveData saveData = new SaveData();

        saveData.saveFeatures = ActiveFeatures.Save();
        saveData.achievementProgress = Achiever.Save();
        saveData.usedCrises = UniqueCrisisGeneration.usedCrises;
        saveData.party = PartyManager.Save();
        saveData.hq = HQ.instance.Save();
        saveData.sgp = GameProgress.Save();

        foreach(Location location in MapGenerator.locations)
        {
            SaveLocation saveLocation = location.Save();
            saveData.locations.Add(saveLocation);
        }

        string path = Application.persistentDataPath + "/save.xml";

        if(manualSave == true)
        {
            path = "manualSave.xml";
        }

        serializer.Serialize(saveData, path);
    }

    /// <summary>
    /// Reads the autosave without applying it, and returns null when the file is missing.
    /// </summary>
    public SaveData LoadInfo()
    {
        string path = Application.persistentDataPath + "/save.xml";
        if(File.Exists(path))
        {
            SharpSerializer serializer = new SharpSerializer();

            return serializer.Deserialize(path) as SaveData;
        }
        else return null;
    }

    //Wrapper, since Invoke doesn't support params.
    public void LoadManual()
    {
        Load(true);
    }

    public void Load(bool manualLoad = false)
    {
        string path = Application.persistentDataPath + "/save.xml";
        if(manualLoad == true)
        {
            path = "manualSave.xml";
        }

        SharpSerializer serializer = new SharpSerializer();

        SaveData saveData = serializer.Deserialize(path) as SaveData;
        // Features are loaded first because GameProgress.Load calls Init, which reads a feature
        // state to set the season threat multipliers.
        ActiveFeatures.Load(saveData.saveFeatures);

        foreach(SaveLocation sl in saveData.locations)
        {
            GameObject locationGo = Instantiate(locationPrefab, sl.position.vector3, Quaternion.identity);
            locationGo.name = "Location " + sl.saveID + " - " + sl.locationText;
            Location location = locationGo.GetComponent<Location>();
            location.Load(sl);
            MapGenerator.locations.Add(location);
        }
        // Runs only after every saved location has been added to MapGenerator.locations.
        MapGenerator.CreateLinesFromSave();

        Achiever.Load(saveData.achievementProgress);
        UniqueCrisisGeneration.usedCrises = saveData.usedCrises;
        HQ.instance.Load(saveData.hq);
        GameProgress.Load(saveData.sgp);
        PartyManager.Load(saveData.party);

        if(UI.instance != null)
            UI.instance.hq.UpdateModels();
    }
}
