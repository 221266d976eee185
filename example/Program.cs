using System;
using Assets.Common.IKP.Scripts;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: does Unity's part. Registers and builds the scenes, enters scene_start from the catalog, then reads
    /// one command a line from standard input (see README).
    /// Options: --platform NAME, --editor, --login NAME --kid ID, --prefs FILE, --screen WxH, --dpi N,
    /// --set TYPE.FIELD=VALUE, --demo.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Reset();
            string login = null, kid = null;
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--platform": Host.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true); break;
                    case "--editor": Host.isEditor = true; break;
                    case "--login": login = args[++i]; break;
                    case "--kid": kid = args[++i]; break;
                    case "--prefs": Host.prefsFile = args[++i]; break;
                    case "--screen":
                        var size = args[++i].Split('x');
                        Host.screenWidth = int.Parse(size[0]);
                        Host.screenHeight = int.Parse(size[1]);
                        break;
                    case "--dpi": Host.dpi = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
                    case "--set": Scenes.Settings.Add(args[++i]); break;
                    case "--demo": Scenes.Demo = true; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            if (login != null)
            {
                IKP.Instance.SignIn(login, kid ?? "0");
            }
            Scenes.Register();
            // Entered the way the catalog app enters the game, so Back from the logo returns to it.
            Host.LoadScene("catalog");
            Assets.CommonB.SceneLoader.LoadScene("scene_start", true);
            Driver.Wait(0.1f);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                try
                {
                    var shown = Driver.Run(line);
                    if (shown != null)
                    {
                        Console.Write(shown);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            // As the player does when the app quits.
            PlayerPrefs.Save();
            return 0;
        }
    }
}
