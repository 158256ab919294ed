/*
 * Keeps app key records and saves them with BinaryFormatter to one file under the persistent data
 * path. A scene instance publishes its inspector list through a static field in Start, and
 * SaveAppData uses that list to seed the file when none exists. SaveAppData appends or replaces
 * records according to saveType and then rewrites the whole file. LoadAppData reads the file back
 * through a binder limited to the record types. Load, save and delete share one static list, so
 * without a prior LoadAppData a save writes only this session's records.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using UnityEngine;
using DalbeVo;

namespace DalbeVo {
    // UnityのEditorに表示されているkeyの情報の保存処理実装
    public class AppDataList : MonoBehaviour {
        private static List<AppData> appDataLoadList = new List<AppData>();

        /// <summary>
        /// Record being edited; UPDATE finds its slot by ZoneIds, while deletion removes by
        /// reference, so it must be the instance taken from the loaded list.
        /// </summary>
        public static AppData editAppData = new AppData();

        [SerializeField]
        private List<AppData> appKeyList = new List<AppData>();

        public List<AppData> AppKeyList {
            get {
                return this.appKeyList;
            }
        }

        /// <summary>
        /// With NONE, SaveAppData only seeds the list and rewrites the file.
        /// </summary>
        public static SaveType saveType;
        public enum SaveType {
            NONE = 0,
            INSERT,
            UPDATE
        }

        /// <summary>
        /// Holds the inspector list itself, not a copy, so ClearAppKeyList and AddAppKeyList change
        /// it too; it stays null until an instance has started.
        /// </summary>
        public static List<AppData> defaultCacheEditorAppKeyList;

        // UnityのEditorに表示している情報とファイルで読み込んだ情報を比較して同じであれば
        // 内容を更新して保存しない場合は項目を追加してファイルに保存する
        public static void SaveAppData(List<AppData> list) {
            // Inspector records seed the list only if there are some and no save file exists yet,
            // and they come before the new records.
            if (defaultCacheEditorAppKeyList != null && defaultCacheEditorAppKeyList.Count > 0) {
                if (!File.Exists(GetSavePath())) {
                    appDataLoadList.AddRange(defaultCacheEditorAppKeyList);
                }
            }

            if (saveType == SaveType.INSERT) {
                appDataLoadList.AddRange(list);
            } else if (saveType == SaveType.UPDATE) {
                // Invoking the lambda at once lets return leave both loops. The first record whose
                // ZoneIds equals the edited one gets the first element of list. An empty list
                // leaves that record as it is and the scan goes on, and when no zone matches
                // nothing is replaced.
                new Action(() => {
                    int loopCnt = 0;
                    foreach (var info in appDataLoadList) {
                        if (info.ZoneIds == editAppData.ZoneIds) {
                            foreach (var quickSave in list) {
                                appDataLoadList[loopCnt] = quickSave;
                                return;
                            }
                        }
                        loopCnt++;
                    }
                })();
            }
            // Runs whatever saveType is, so the file is rewritten on every call.
            save(appDataLoadList);
        }

        public static List<AppData> LoadAppData() {
            // Without a file, the in-memory list is returned as it is.
            if (File.Exists(GetSavePath())) {
                using (FileStream fs = new FileStream(GetSavePath(), FileMode.Open, FileAccess.Read)) {
                    BinaryFormatter bf = new BinaryFormatter();
                    // Any type other than List<AppData>, AppData or AppData[] makes the binder
                    // throw SerializationException, which ends the load.
                    bf.Binder = new AppDataBinder();
                    appDataLoadList = bf.Deserialize(fs) as List<AppData>;
                }
            }
            return appDataLoadList;
        }

        private static string GetSavePath() {
            return Application.persistentDataPath + "/playerInfo.dat";
        }

        // 現在編集中のものを空にする
        public static void ClearEditAppData() {
            // A fresh instance matches no stored record by reference, so a following delete
            // removes nothing.
            editAppData = new AppData();
        }

        public static void ListDeleteFromEditAppData() {
            appDataLoadList.Remove(editAppData);
            save(appDataLoadList);
        }

        private static void save(List<AppData> list) {
            // FileMode.Create truncates an existing file, so the given list replaces all saved
            // content.
            using (var fs = new FileStream(GetSavePath(), FileMode.Create, FileAccess.Write)) {
                var bf = new BinaryFormatter();
                bf.Serialize(fs, list);
            }
        }

        private void Start() {
            defaultCacheEditorAppKeyList = appKeyList;
        }

        public void ClearAppKeyList() {
            appKeyList.Clear();
        }

        public void AddAppKeyList(AppData appData) {
            appKeyList.Add(appData);
        }

        public void EditorKeySave() {
            // Uses the same file, so it replaces every record that SaveAppData wrote.
            save(appKeyList);
        }

        private sealed class AppDataBinder : SerializationBinder {
            public override Type BindToType(string assemblyName, string typeName) {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == typeof(List<AppData>) || type == typeof(AppData) || type == typeof(AppData[])) {
                    return type;
                }
                throw new SerializationException("Unexpected type: " + typeName);
            }
        }

        [System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
        public sealed class ButtonAttribute : PropertyAttribute {
            public string Function { get; private set; }
            public string Name { get; private set; }
            public object[] Parameters { get; private set; }

            public ButtonAttribute(string function, string name, params object[] parameters) {
                this.Function = function;
                this.Name = name;
                this.Parameters = parameters;
            }
        }

        [ButtonAttribute("EditorKeySave", "AddEditorKeyReflection")]
        public int EditorKeySaveButton;

        /// <summary>
        /// Serializable plus the SerializeField fields let both the Unity inspector and
        /// BinaryFormatter store the five values.
        /// </summary>
        [System.Serializable]
        public class AppData {
            [SerializeField]
            private string consumerKey;
            public string ConsumerKey {
                get {
                    return consumerKey;
                }
                set {
                    consumerKey = value;
                }
            }

            [SerializeField]
            private string secretKey;
            public string SecretKey {
                get {
                    return secretKey;
                }
                set {
                    secretKey = value;
                }
            }

            [SerializeField]
            private string zoneIds;
            /// <summary>
            /// UPDATE matches records by comparing this string with ==, which is ordinal and
            /// case-sensitive.
            /// </summary>
            public string ZoneIds {
                get {
                    return zoneIds;
                }
                set {
                    zoneIds = value;
                }
            }

            [SerializeField]
            private bool debugMode;
            public bool DebugMode {
                get {
                    return debugMode;
                }
                set {
                    debugMode = value;
                }
            }

            [SerializeField]
            private string appName;
            public string AppName {
                get {
                    return appName;
                }
                set {
                    appName = value;
                }
            }
        }
    }
}
