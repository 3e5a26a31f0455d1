// Stand-in for UnityEngine.AssetBundle. A bundle is a folder named like the bundle ("X.unity3d"): each text file in
// it is a TextAsset of its name without extension; its art is listed in "art.txt", one blank placeholder a line:
//   texture NAME [WIDTH HEIGHT [X Y W H]]  (64x64 when no size is given; a shape when a rectangle is given: opaque
//                                          in it, X Y from the top-left, transparent elsewhere)
//   clip NAME [SECONDS]                    (one second when no length is given)
//   model NAME                             (a prefab NAME with a SkinnedMeshRenderer of mesh and material NAME)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private Dictionary<string, Object> mAssets = new Dictionary<string, Object>();

        public static AssetBundle CreateFromFile(string inPath)
        {
            if (!Directory.Exists(inPath))
                return null;
            AssetBundle bundle = new AssetBundle();
            bundle.name = Path.GetFileName(inPath);
            foreach (string file in Directory.GetFiles(inPath))
            {
                string asset = Path.GetFileNameWithoutExtension(file);
                if (Path.GetFileName(file) != "art.txt")
                    bundle.mAssets[asset] = new TextAsset(asset, File.ReadAllText(file));
            }
            string art = Path.Combine(inPath, "art.txt");
            if (File.Exists(art))
            {
                foreach (string line in File.ReadAllLines(art))
                {
                    string[] w = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (w.Length < 2)
                        continue;
                    if (w[0] == "texture")
                    {
                        Texture2D t = Texture2D.Blank(w[1], w.Length > 3 ? int.Parse(w[2]) : 64, w.Length > 3 ? int.Parse(w[3]) : 64);
                        if (w.Length > 7)
                            Shape(t, new Rect(int.Parse(w[4]), int.Parse(w[5]), int.Parse(w[6]), int.Parse(w[7])));
                        bundle.mAssets[w[1]] = t;
                    }
                    else if (w[0] == "clip")
                        bundle.mAssets[w[1]] = new AudioClip(w[1], w.Length > 2 ? float.Parse(w[2], CultureInfo.InvariantCulture) : 1f);
                    else if (w[0] == "model")
                    {
                        GameObject prefab = Host.Prefab(w[1]);
                        SkinnedMeshRenderer skin = prefab.AddComponent<SkinnedMeshRenderer>();
                        skin.sharedMesh = new Mesh(w[1]);
                        skin.sharedMaterials = new Material[] { new Material(w[1]) };
                        bundle.mAssets[w[1]] = prefab;
                    }
                }
            }
            return bundle;
        }

        // Clears the pixels outside the rectangle (rows counted from the top).
        private static void Shape(Texture2D inTexture, Rect inOpaque)
        {
            for (int y = 0; y < inTexture.height; y++)
            {
                for (int x = 0; x < inTexture.width; x++)
                {
                    if (!inOpaque.Contains(new Vector2(x, inTexture.height - 1 - y)))
                        inTexture.SetPixel(x, y, Color.clear);
                }
            }
        }

        public Object Load(string inName)
        {
            Object asset;
            return mAssets.TryGetValue(inName, out asset) ? asset : null;
        }

        // A prefab loaded as a component type gives its component.
        public Object Load(string inName, Type inType)
        {
            Object asset = Load(inName);
            if (asset is GameObject && typeof(Component).IsAssignableFrom(inType))
                asset = ((GameObject)asset).GetComponent(inType);
            return asset != null && inType.IsInstanceOfType(asset) ? asset : null;
        }

    }
}
