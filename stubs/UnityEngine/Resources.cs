// Stand-in for Unity's Resources: loads Resources/<path>.txt (TextAsset) and .wav (AudioClip)
// from beside the program, and the built-in Arial font.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Only Load(string) is offered, while Unity's Resources also has the generic Load&lt;T&gt;,
    /// Load(path, type) and LoadAll.
    /// </summary>
    public static class Resources
    {
        // Like the engine, loading the same path again gives the same asset.
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static Font arial;

        [ModuleInitializer]
        internal static void Hook()
        {
            StandIn.Engine.Resetting += () => { loaded.Clear(); arial = null; };
        }

        // path is relative to a Resources folder, with '/' and without extension; null if no
        // file of a known kind is there.
        public static Object Load(string path)
        {
            Object asset;
            if (loaded.TryGetValue(path, out asset)) return asset;
            asset = Find(path);
            if (asset != null) loaded[path] = asset;
            return asset;
        }

        static Object Find(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (file.Length == 0 || !Directory.Exists(dir)) return null;
            string[] files = Directory.GetFiles(dir, file + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
            {
                if (Path.GetFileNameWithoutExtension(f) != file) continue;
                string ext = Path.GetExtension(f).ToLowerInvariant();
                // Only .txt becomes a TextAsset here, while Unity also loads .json, .xml, .bytes,
                // .csv and other text extensions as TextAsset.
                if (ext == ".txt")
                {
                    TextAsset t = new TextAsset(File.ReadAllText(f));
                    t.name = file;
                    return t;
                }
                if (ext == ".wav")
                {
                    AudioClip c = new AudioClip();
                    c.name = file;
                    c.seconds = WavSeconds(f);
                    return c;
                }
            }
            return null;
        }

        // Length of a PCM wave file: data bytes / bytes per second (0 if the header can't be read).
        static float WavSeconds(string file)
        {
            try
            {
                using (BinaryReader r = new BinaryReader(File.OpenRead(file)))
                {
                    if (Tag(r) != "RIFF") return 0f;
                    r.ReadInt32();
                    if (Tag(r) != "WAVE") return 0f;
                    int byteRate = 0;
                    while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                    {
                        string id = Tag(r);
                        int size = r.ReadInt32();
                        if (id == "fmt ")
                        {
                            r.ReadInt16();
                            r.ReadInt16();
                            r.ReadInt32();
                            byteRate = r.ReadInt32();
                            r.BaseStream.Position += size - 12;
                        }
                        else if (id == "data")
                        {
                            return byteRate > 0 ? (float)size / byteRate : 0f;
                        }
                        else
                        {
                            r.BaseStream.Position += size + (size & 1);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            return 0f;
        }

        static string Tag(BinaryReader r) { return Encoding.ASCII.GetString(r.ReadBytes(4)); }

        // The engine's built-in font: "Arial.ttf" gives a Font named "Arial".
        public static Object GetBuiltinResource(Type type, string path)
        {
            if (type == typeof(Font) && path == "Arial.ttf")
            {
                if (arial == null) arial = new Font("Arial");
                return arial;
            }
            Debug.LogError("The resource " + path + " could not be loaded from the resource file!");
            return null;
        }
    }
}
