using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
namespace com.solrilia.minigame.editor
{
    public class MassConfig : MonoBehaviour
    {
        Dictionary<string, float> massConfig = new Dictionary<string, float>();
        // Use this for initialization
        IEnumerator Start()
        {
            string uri = Application.streamingAssetsPath + "/editormass.csv";
            using (WWW req = new WWW(uri))
            {
                yield return req;
                string txt = req.text;
                if(txt == null)
                {
                    Debug.LogError("configfile= null");
                    yield break;
                }
                // A saved line such as 'name,value,\r' splits into name, value and a leftover
                // '\r', so the carriage return never reaches float.Parse. The last line is trimmed
                // to 'name,value,' and ends with an empty third field.
                string[] massConfigs = txt.Split('\n');
                if(massConfigs == null)
                {
                    yield break;
                }

                foreach (string s in massConfigs)
                {
                    // Empty lines are logged and skipped instead of ending the load.
                    if(s == null || s == "")
                    {
                        Debug.LogError("s==null");
                        continue;
                    }
                    string[] items = s.Split(',');
                    if (items == null)
                    {
                        yield break;
                    }
                    if (items.Length < 2)
                    {
                        Debug.LogError("items.Length == " + items.Length);
                        continue;
                    }

                    if(massConfig.ContainsKey(items[0]))
                    {
                        // A value that float.Parse cannot read throws and stops the coroutine, so
                        // the buttons below stay unwired. For duplicate names the last row wins.
                        massConfig[items[0]] = float.Parse(items[1]);
                    }
                    else
                    {
                        massConfig.Add(items[0], float.Parse(items[1]));
                    }
                }
                Button btn = GetComponent<Button>();
                btn.onClick.AddListener(delegate() { Modify(); });
                Button save = transform.Find("SaveBtn").GetComponent<Button>();
                save.onClick.AddListener(delegate () 
                {
                    SaveConfig();
                });
            }

           

            
        }

        /// <summary>
        /// The mass is parsed from this object's InputField text. Each prefab under
        /// Resources/perfabs whose name matches the selection gets a Static Rigidbody2D if it lacks
        /// one, takes the mass and is stored in massConfig. The selection itself is made Static
        /// with that mass inside the loop, so when no prefabs load it is left unchanged.
        /// </summary>
        void Modify()
        {
            if (BaseInteractiveItemManager<BaseInteractiveItemOperation>.mCurrentSelect != null)
            {
                GameObject[] gos = Resources.LoadAll<GameObject>("perfabs/");
                foreach(GameObject go in gos)
                {
                    float mass = float.Parse(GetComponent<InputField>().text);
                    if (go.name == BaseInteractiveItemManager<BaseInteractiveItemOperation>.mCurrentSelect.name)
                    {
                        if (!go.GetComponent<Rigidbody2D>())
                        {
                            go.AddComponent<Rigidbody2D>();
                            go.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                        }
                        go.GetComponent<Rigidbody2D>().mass = mass;
                        if (massConfig.ContainsKey(go.name))
                        {
                            massConfig[go.name] = mass;
                        }else
                        {
                            massConfig.Add(go.name, mass);
                        }
                    }
                    Rigidbody2D rig = 
                        BaseInteractiveItemManager<BaseInteractiveItemOperation>.mCurrentSelect.GetComponent<Rigidbody2D>();
                    if(null == rig)
                    {
                        rig = BaseInteractiveItemManager<BaseInteractiveItemOperation>.mCurrentSelect.gameObject.AddComponent<Rigidbody2D>();
                    }
                    rig.bodyType = RigidbodyType2D.Static;
                    rig.mass = mass;
                }

                LevelEditorManager.instance.ShowHint("修改质量成功");
            }
        }

        void SaveConfig()
        {
            string filepath = Application.streamingAssetsPath + "/editormass.csv";
            StreamWriter sw;
            if (!File.Exists(filepath))
            {
                sw = new StreamWriter(File.Create(filepath));
            }
            else
            {
                sw = new StreamWriter(new FileStream(filepath, FileMode.Truncate));
            }

            StringBuilder content = new StringBuilder();
            foreach (KeyValuePair<string, float> keyValue in massConfig)
            {
                content.AppendFormat("{0},{1},\r\n", keyValue.Key, keyValue.Value);
            }

            // TrimEnd drops every trailing '\r' and '\n'. Entries a=1 and b=2 therefore give
            // 'a,1,\r\nb,2,' with no blank final line. The stream is disposed right after writing.
            sw.Write(content.ToString().TrimEnd("\r\n".ToCharArray()));
            sw.Dispose();
            LevelEditorManager.instance.ShowHint("保存质量配置成功");
        }

        public void UpdateMassTextItem(GameObject go)
        {
            InputField txt = GetComponent<InputField>();
            if (null != go.GetComponent<Rigidbody2D>())
            {
                if (null != txt)
                {
                    Rigidbody2D r = go.GetComponent<Rigidbody2D>();
                    // The shown mass is scaled by the mean of the x and y scale: mass 2 at scale
                    // (1, 3) shows 2*(1+3)/2 = 4. Names longer than 10 characters are cut.
                    txt.text = go.name.Substring(0, Mathf.Min(10, go.name.Length)) + " 质量=" + r.mass*(r.transform.localScale.x+r.transform.localScale.y)/2f;
                }
            }
            else
            {
                if (null != txt)
                {
                    txt.text = go.name.Substring(0, Mathf.Min(10, go.name.Length)) + " 质量=1";
                }
            }
        }
    }
}
