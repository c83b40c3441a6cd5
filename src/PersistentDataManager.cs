using UnityEngine;
using Velberen.ZPIW.Data;
using System.IO;
using PelvaNix;
using System;
using Velberen.Plugins.Utils;
using Sirenix.OdinInspector;
using UnityEngine.Audio;
using PelvaNix.Multilanguage;
using Velberen.ZPIW.UI;
using Velberen.ZPIW.Utils;

/// <summary>
/// Saves and loads GlobalPersistentData as JSON through JsonUtility, using a file on PC.
/// </summary>
public class PersistentDataManager : MonoBehaviour
{
    public static PersistentDataManager Instance;

    public GlobalPersistentData m_persistentData;

    public ScriptableObject[] m_otherData;

    public MultilanguageStringsContainer m_cutScenesTexts;

    public LocalizationFontContainer m_localizationFontContainer;

    public AudioMixer m_zpiwAudioMixer;


    private const string SaveDataFilename = "saveData";

    void Start()
    {
        // Assigned in Start, so other scripts' Awake methods cannot rely on Instance yet.
        Instance = this;
    }

    /// <summary>
    /// Runs before Start. The flag is cleared before Initialize runs, so later enables skip PC
    /// settings setup while the flag stays false.
    /// </summary>
    private void OnEnable()
    {
        // Para inicializar la configuración del PC.
        if (m_persistentData != null
            && m_persistentData.m_mustInitializePcSettings)
        {
            m_persistentData.m_mustInitializePcSettings = false;
            m_persistentData.m_pcSettings.Initialize();
        }
    }

    [Button("Prueba Guardar JSON en resources", ButtonSizes.Large)]
    public void PruebaGuardado()
    {
        WriteDataToFile(GetJsonToSave());
    }

    [Button("Prueba Cargar JSON de resources", ButtonSizes.Large)]
    public void PruebaCargar()
    {
        // Editor test button. It reads from Application.dataPath/Resources, which is the file
        // WriteDataToFile writes.
        SetJsonDataInGame(File.ReadAllText(Application.dataPath + "/Resources/PruebaGuardado.json"));
    }

    string GetJsonToSave()
    {
        DataToSave dataToSave = new DataToSave(m_persistentData);
        string json = JsonUtility.ToJson(dataToSave);
        return json;
    }


    /// <summary>
    /// Exactly one trailing brace is removed, and only when the text ends in "}}".
    /// </summary>
    void SetJsonDataInGame(string json)
    {
        // NO SE PORQUE PERO SE QUEDA UNA " } " DE MAS AL FINAL, ASI QUE SE LO QUITAMOS
        if(json.EndsWith("}}"))
        {
            json = json.Substring(0,json.Length - 1);
            Debug.Log("El JSON acababa en }}");
        }

        Debug.Log("Nuevo JSON: " + json);

        DataToSave dataToLoad = JsonUtility.FromJson<DataToSave>(json);
        Debug.Log("Va a entrar en SetGlobalData");
        // SetGlobalData copies the loaded values into the live persistent data.
        m_persistentData.SetGlobalData(dataToLoad);
        Debug.Log("Sale de SetGlobalData");
    }

    static void WriteDataToFile(string jsonString)
    {
        string assetPath = Application.dataPath + "/Resources/PruebaGuardado.json";
        Debug.Log("AssetPath:" + assetPath);

        File.WriteAllText(assetPath, jsonString);
    }


    public void LoadData()
    {
        LoadDataForPc();
    }

    /*
     * No es necesario en esta versión de la demo 8/10/20 (movemos los datos de soitch a SaveDataHandler para no ponerlo en otro sitio como en Velberen.ZPIW.Utils
     */
    void LoadDataForSwitch()
    {
        string loadedData = string.Empty;
        // Gives up without changing any data when the handler reports a failed load.
        if (!SaveDataHandler.LoadString(ref loadedData, SaveDataFilename))
        {
            return;
        }

        Debug.Log("Data to load: \n" + loadedData);
        SetJsonDataInGame(loadedData);
    }

    void LoadDataForPc()
    {
        // Leemos el archivo de guardado
        string path = PelvaNix.ExtensionUtils.GetDataPath("SaveData", "ZPIW_SavedData", ".dat");

        //El archivo no puede ser leido mientras se guarda, daria una excepcion

        /**
         * Si existe el archivo se lee el archivo, se parsea y se recupera la informacion, 
        * guardandola en el objeto global persistente para que se mantenga durante toda la ejecucion
        */
        if (File.Exists(path))
        {
            // Mediante JsonUtility, deserializamos
            DataToSave _DataSave = JsonUtility.FromJson<DataToSave>(File.ReadAllText(path));
            // Los que no existan, se quedarán con su valor de la escena
            m_persistentData.SetGlobalData(_DataSave);
            Debug.Log("<color=#8270FF> Cargan los datos persistentes</color>");
        }
        else
        {
            Debug.Log("<color=#8270FF>No puede cargar datos porque el archivo no existe</color>");
        }
    }

    [Button("Boton", ButtonSizes.Small)]
    void GetJson()
    {
        string json = string.Empty;
        SetJsonDataInGame(json);
    }

    /**
    * Guarda los datos en los diferentes objetos persistentes
    */ 
    public void SaveData()
    {
        SaveDataForPc();
    }

    void SaveDataForPc()
    {
        //Recogemos los datos que se tienen que guardar
        DataToSave _DataSave = new DataToSave(m_persistentData);

        //Se define la ruta donde se va a guardar el juego
        string path = PelvaNix.ExtensionUtils.GetDataPath("SaveData", "ZPIW_SavedData", ".dat");

        //Se guarda el archivo con la informacion en JSON
        File.WriteAllText(path, JsonUtility.ToJson(_DataSave));
        Debug.Log("<color=#FF957C>Se han guardado datos en PC</color>");
    }

    /*
    * No es necesario en esta versión de la demo 8/10/20 (movemos los datos de soitch a SaveDataHandler para no ponerlo en otro sitio como en Velberen.ZPIW.Utils
    */
    void SaveDataForSwitch()
    {
        string dataToSave = GetJsonToSave();

        Debug.Log("Data to save: " + dataToSave);
        SaveDataHandler.SaveString(dataToSave, SaveDataFilename);
    }
}
