/*
 * Provides localized strings from a comma-separated resource chosen by the system language. It
 * does this through a singleton that survives scene loads and is created on first access if none
 * exists in the scene.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace DalbeVo {
    public class GameStrings : MonoBehaviour {
        private static GameStrings instance;
        private Dictionary<string, string> csvDic = new Dictionary<string, string>();

        // シングルトンのインスタンスを返す
        public static GameStrings Instance {
            get {
                if (instance == null) {
                    // ヒエラルキーに何もなかったら自分で生成する
                    GameObject obj = new GameObject("GameStrings");
                    // AddComponent runs Awake at once, so the strings are loaded before the
                    // instance is returned.
                    instance = obj.AddComponent<GameStrings>();
                }
                return instance;
            }
        }

        public string GetGameStrings(string key) {
            if (!this.csvDic.ContainsKey(key)) {
                return string.Empty;
            }
            return this.csvDic[key];
        }

        void Awake() {
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad(this.gameObject);
            } else {
                Destroy(this.gameObject);
            }

            TextAsset textAsset = Resources.Load("Text/" + Application.systemLanguage.ToString() + "/localize") as TextAsset;
            var sr = new StringReader(textAsset.text);
            while (sr.Peek() > -1) {
                var line = sr.ReadLine();
                var datas = line.Split(',');
                // Each line needs a comma: the first field is the key and the second the text.
                // Later fields are dropped, and a repeated key makes Add throw.
                this.csvDic.Add(datas[0], datas[1]);
            }
        }
    }
}
