// Shared setup for the tests: a fresh persistent-data folder, the example's scene, and the player's typed commands.
using System;
using System.IO;
using System.Linq;
using Example;
using Obdevia.Games.My90s.Data;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "quiztest-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Dir);
            Environment.SetEnvironmentVariable("BUNDLE_CONFIG_URL", "http://127.0.0.1:9/none");
            UnityEngine.Debug.Lines.Clear();
        }

        /// <summary>Runs typed commands; each tap or drag must reach its object.</summary>
        protected static string Do(params string[] lines)
        {
            string all = "";
            foreach (string line in lines)
            {
                string output = Host.Execute(line);
                Assert.DoesNotMatch("^(refused|no object named|error):", output.Split('\n').Last(l => l != ""));
                all += output;
            }
            return all;
        }

        /// <summary>The reason a tap is refused (null when it got through).</summary>
        protected static string Refused(string name)
        {
            string last = Host.Execute("click " + name).Split('\n').Last(l => l != "");
            return last.StartsWith("refused: ") ? last : null;
        }

        /// <summary>Saved progress as PlayerPrefs would hold it, then the scene, two seconds in.</summary>
        protected static void Build(int completed = -1, int money = 0)
        {
            if (completed >= 0)
            {
                foreach (string key in new[] { "GameFlag", "FTMoney", "TutorialDialogShowed" }) PlayerPrefs.SetInt(key, 1);
                PlayerPrefs.SetInt("CompletedLevel", completed);
                PlayerPrefs.SetInt("MoneyBalance", money);
            }
            GameScene.Build();
            Do("wait 2");
        }

        /// <summary>A saved game, continued to the map.</summary>
        protected static void Map(int completed, int money)
        {
            Build(completed, money);
            Do("click ContinueButton", "wait 2");
        }

        /// <summary>Starts the level of a map node and pages through its two hints to the play field.</summary>
        protected static void Play(string node)
        {
            Do("click " + node, "click StartLevelButton", "wait 3", "click HintNextButton", "wait 1", "click HintNextButton", "wait 2");
        }

        protected static GameBaseData Data { get { return GameBaseData.Instance; } }
        protected static GameObject Find(string name) { return Host.Find(name); }
        protected static bool Shown(string name) { GameObject go = Find(name); return go != null && go.activeInHierarchy; }
        protected static string Text(string name) { return Find(name).GetComponent<TMP_Text>().text; }
        protected static string Trigger(string name) { return Find(name).GetComponent<Animator>().lastTrigger; }
        protected static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }
        protected static bool Logged(string start) { return UnityEngine.Debug.Lines.Any(l => l.StartsWith(start)); }

        public void Dispose()
        {
            string[] errors = UnityEngine.Debug.Lines.Where(l => l.StartsWith("Exception")).ToArray();
            Engine.NewScene();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
            Assert.Empty(errors);
        }
    }
}
