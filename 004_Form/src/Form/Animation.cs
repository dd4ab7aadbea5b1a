/*
 * Draws the shots held by Result.Manager as scene objects under this component and replays them as
 * a looping DOTween animation. For each club name seen in an update, AddPath and AddObject refresh
 * per-club template clones tinted with that club's color. OnUpdate then clones those templates for
 * every shot, fills the ball and face path lines from the frame data, places per-frame face and
 * shaft copies and collects one Information entry per animated shot. Draw aligns the collected
 * shots on their impact frame and builds one sequence that moves and rotates the ball and head
 * clones step by step, fades them out and waits. Through OnComplete the sequence then rebuilds
 * itself, so the replay repeats. OnUpdate and OnDestroy kill that sequence and OnClear destroys
 * the child objects, and the static _async lock serializes clearing and rebuilding.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Coordinate;

namespace Form
{
    namespace Shot
    {
        /// <summary>
        /// 
        /// </summary>
        public class Animation : Shot.Template
        {
            /// <summary>
            /// 
            /// </summary>
            [DllImport("ColorLibrary.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern System.IntPtr GetHexColorCode();

            /// <summary>
            /// 
            /// </summary>
            /// <param name="hexColor"></param>
            /// <returns></returns>
            private Color GetColorFromHexString(string hexColor)
            {
                // 16進数の色コードからUnity Colorに変換
                if (ColorUtility.TryParseHtmlString(hexColor, out Color color))
                {
                    // TryParseHtmlString accepts HTML-style codes such as "#RRGGBB" or "#RRGGBBAA"
                    // as well as named colors, and on success the parsed color is returned
                    // unchanged.
                    return color;
                }
                // A code that does not parse is logged through Debug.LogError rather than the
                // Transfer logger, and the caller gets white, so a bad club color shows as white
                // lines and objects instead of failing the update.
                Debug.LogError("無効なカラーコード: " + hexColor);
                return Color.white; // エラー時はデフォルトの白を返す
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="com"></param>
            /// <param name="color"></param>
            private void SetLineRendererColor(
                LineRenderer com,
                Color color
                )
            {
                // With a non-null renderer, the same color is written to both vertex colors and to
                // the material, so the line shows it whichever the shader reads.
                if (com != null)
                {
                    com.startColor = color;
                    com.endColor = color;
                    // The color is set on the material before the shader is swapped, and _Color is
                    // written again afterwards, so the value holds on the Sprites/Default material
                    // as well.
                    com.material.color = color;
                    // Shader.Find looks a shader up by name at runtime, and a shader that is not
                    // included in the build is not found.
                    com.material.shader = Shader.Find("Sprites/Default");
                    com.material.SetColor("_Color", color);
                    Debug.Log($"LineRendererの色を設定しました: {color}");
                }
                else
                {
                    // 既存のコンポーネント取得処理
                    com = gameObject.GetComponent<LineRenderer>();
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="clubIndexName"></param>
            /// <param name="lineRendererPrefab"></param>
            /// <param name="targetTemplate"></param>
            /// <param name="color"></param>
            public void AddPath(
                string clubIndexName,
                LineRenderer lineRendererPrefab,
                Dictionary<string, Path> targetTemplate,
                Color color
                )
            {
                // funcName prefixes every log line written by this method as
                // "name.AddPath(),message".
                string funcName = name + ".AddPath()";
                string errorMsg = "";

                // Transfer.Manager is read once as a singleton, and every success or failure of
                // this method is reported through its Output.
                var transfer = Transfer.Manager.Instance;
                try
                {
                    // A club already in the map is refreshed in place, and an unknown club gets a
                    // new template, so repeated calls with the same name never add a second entry.
                    if (targetTemplate.ContainsKey(clubIndexName))
                    {
                        // 既存のパスを使用
                        var existingPath = targetTemplate[clubIndexName];
                        // Unity's == on a destroyed object compares equal to null. Path templates
                        // are parented under this transform, so the OnClear at the start of each
                        // OnUpdate destroys them, and the next call lands here and
                        // re-instantiates.
                        if (existingPath.Value == null)
                        {
                            errorMsg = $"既存のPathが破棄されていたため、新しいインスタンスを作成します: {clubIndexName}";
                            // The replacement template is parented under this transform, like a
                            // new one, so it too is removed by the next OnClear.
                            existingPath.Value = Instantiate(lineRendererPrefab, transform);
                        }
                        // Color and ClubColor are rewritten on every call, so a club whose color
                        // changed between updates gets the new color on its existing template.
                        if (existingPath.Value != null)
                        {
                            SetRendererColor(existingPath.Value.gameObject, color);
                            existingPath.ClubColor = color;
                        }
                        // Path is a struct, so existingPath is a copy, and changes to it reach the
                        // dictionary only through this write-back.
                        targetTemplate[clubIndexName] = existingPath;
                        // This overwrites the re-instantiation message set above, so the
                        // Information log only reports that the color was updated.
                        errorMsg = $"既存のパスの色を更新しました: {clubIndexName}";
                    }
                    else
                    {
                        // 新しいパスを作成
                        var newPath = new Path
                        {
                            ClubIndexName = clubIndexName,
                            Value = Instantiate(lineRendererPrefab, transform),
                            ClubColor = color
                        };
                        // The new template is tinted before it is stored, so clones made from it
                        // in OnUpdate start with the club color.
                        SetRendererColor(newPath.Value.gameObject, color);
                        targetTemplate[clubIndexName] = newPath;
                        errorMsg = $"新しいパスを追加しました: {clubIndexName}";
                    }
                    // A single Information line is written per call, holding only the last message
                    // set in the branch taken.
                    transfer.Output(Transfer.Logging.Level.Information, $"{funcName},{errorMsg}");
                }
                catch (System.Exception e)
                {
                    // The exception message is appended to whatever message was set before the
                    // failure, and the dictionary keeps whatever was written before the throw.
                    errorMsg += $",{e.Message}";
                    transfer.Output(Transfer.Logging.Level.Error, $"{funcName},{errorMsg}");
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="obj"></param>
            /// <param name="color"></param>
            private void SetRendererColor(
                GameObject obj,
                Color color
                )
            {
                // Recolors a whole hierarchy. It handles plain renderers and line renderers
                // differently and logs its progress through the Transfer logger.
                string funcName = name + ".SetRendererColor()";
                string errorMsg = "";

                var transfer = Transfer.Manager.Instance;

                // A null object is reported at Error level and nothing else happens, and no
                // exception escapes.
                if (obj == null)
                {
                    errorMsg = $"SetRendererColor: オブジェクトがnullです。";
                    transfer.Output(Transfer.Logging.Level.Error, $"{funcName},{errorMsg}");
                    return;
                }

                // The target's name is logged at Information level before any change is made.
                errorMsg = $"対象オブジェクト: {obj.name}";
                transfer.Output(Transfer.Logging.Level.Information, $"{funcName},{errorMsg}");

                try
                {
                    // GetComponentsInChildren includes the root itself and, called without
                    // arguments, only active descendants, so renderers on inactive children keep
                    // their old color.
                    var transforms = obj.GetComponentsInChildren<Transform>();
                    foreach (var tr in transforms)
                    {
                        // Unity-null transforms are skipped so one destroyed child does not stop
                        // the rest of the walk.
                        if (tr == null) continue;

                        // Rendererコンポーネントの色変更処理
                        var renderer = tr.GetComponent<Renderer>();
                        if (renderer != null)
                        {
                            // The current material is copied and the copy is assigned, so the
                            // color change applies to this renderer only and not to others that
                            // share the source material.
                            Material newMaterial = new Material(renderer.material);
                            newMaterial.color = color;
                            // _Colorプロパティも確実に変更
                            newMaterial.SetColor("_Color", color);
                            renderer.material = newMaterial;
                            errorMsg = $"Rendererのマテリアルの色を設定しました: {color}";
                        }
                        else
                        {
                            errorMsg = $"Rendererが見つかりません: {tr.name}";
                        }

                        // LineRendererコンポーネントの色変更
                        var lineRenderer = tr.GetComponent<LineRenderer>();
                        // LineRenderer derives from Renderer, so the branch above has already
                        // recolored the same component, and this branch then replaces that
                        // material with an unlit one and also sets both vertex colors.
                        if (lineRenderer != null)
                        {
                            // Unlit/Color draws one flat color without lighting, so the path lines
                            // keep the club color regardless of scene lighting.
                            Shader shader = Shader.Find("Unlit/Color");
                            if (shader != null)
                            {
                                Material newLineMaterial = new Material(shader);
                                newLineMaterial.color = color;
                                lineRenderer.material = newLineMaterial;
                                lineRenderer.startColor = color;
                                lineRenderer.endColor = color;
                                errorMsg = $"LineRendererのマテリアルの色を設定しました: {color}";
                            }
                            else
                            {
                                // When Unlit/Color cannot be found, the Standard shader is used
                                // instead, which is lit, and both messages are combined into one
                                // log entry.
                                errorMsg = "SetRendererColor: シェーダー 'Unlit/Color' が見つかりません。デフォルトシェーダーにフォールバックします。";
                                Material fallbackMaterial = new Material(Shader.Find("Standard"));
                                fallbackMaterial.color = color;
                                lineRenderer.material = fallbackMaterial;
                                lineRenderer.startColor = color;
                                lineRenderer.endColor = color;
                                errorMsg += $"LineRendererのマテリアルの色をデフォルトシェーダーで設定しました: {color}";
                            }
                        }
                        else
                        {
                            errorMsg = $"LineRendererが見つかりません: {tr.name}";
                        }
                    }
                    // errorMsg is overwritten for each transform, so this log only reports what
                    // happened on the last transform visited.
                    transfer.Output(Transfer.Logging.Level.Information, $"{funcName},{errorMsg}");
                }
                catch (System.Exception e)
                {
                    // Any exception aborts the rest of the walk, so renderers later in the
                    // hierarchy keep their previous materials.
                    errorMsg += $",{e.Message}";
                    transfer.Output(Transfer.Logging.Level.Error, $"{funcName},{errorMsg}");
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="material"></param>
            /// <param name="color"></param>
            private void SetMaterialColor(
                Material material,
                Color color
                )
            {
                // The passed material is changed in place, so every renderer that shares it
                // changes color too.
                material.color = color;
                // _Colorプロパティも確実に変更
                material.SetColor("_Color", color);
                // Logged through Debug.Log, not the Transfer logger.
                Debug.Log($"マテリアルの色を設定しました: {color}");
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="obj"></param>
            /// <param name="color"></param>
            private void SetMaterialRendererColor(
                GameObject obj,
                Color color
                )
            {
                // Recolors every renderer's own material copy in the hierarchy, like the renderer
                // part of SetRendererColor but with no LineRenderer handling, and it needs a
                // non-null obj.
                var transforms = obj.GetComponentsInChildren<Transform>();
                foreach (var tr in transforms)
                {
                    if (tr == null)
                    {
                        continue;
                    }

                    // Rendererコンポーネントの色変更処理
                    var renderer = tr.GetComponent<Renderer>();
                    // Renderers without a material are skipped, and so are missing components.
                    if (renderer == null || renderer.material == null)
                    {
                        continue;
                    }

                    // A copy of the material is assigned so that only this renderer changes.
                    Material newMaterial = new Material(renderer.material);
                    newMaterial.color = color;
                    // _Colorプロパティも確実に変更
                    newMaterial.SetColor("_Color", color);
                    renderer.material = newMaterial;
                    Debug.Log($"マテリアルの色を設定しました: {color}");
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="clubIndexName"></param>
            /// <param name="gameObjectPrefab"></param>
            /// <param name="targetTemplate"></param>
            /// <param name="color"></param>
            public void AddObject(
                string clubIndexName,
                GameObject gameObjectPrefab,
                Dictionary<string, Object> targetTemplate,
                Color color
                )
            {
                // funcName prefixes every log line written by this method as
                // "name.AddObject(),message".
                string funcName = name + ".AddObject()";
                string errorMsg = "";

                var transfer = Transfer.Manager.Instance;
                try
                {
                    // Works like AddPath for GameObject templates: a known club is refreshed and
                    // an unknown one gets a new entry.
                    if (targetTemplate.ContainsKey(clubIndexName))
                    {
                        // 既存の要素を取得し、Value を更新
                        var existingObj = targetTemplate[clubIndexName];
                        // Unity-null here means the stored template was destroyed, in which case a
                        // fresh one is instantiated from the prefab.
                        if (existingObj.Value == null)
                        {
                            errorMsg = $"既存のObjectが破棄されていたため、新しいインスタンスを作成します: {clubIndexName}";
                            // Object templates are instantiated without a parent, so they sit at
                            // the scene root, and OnClear, which only destroys children of this
                            // object, leaves them in place.
                            existingObj.Value = Instantiate(gameObjectPrefab);
                        }
                        if (existingObj.Value != null)
                        {
                            SetRendererColor(existingObj.Value, color);
                            existingObj.ClubColor = color;
                        }
                        // Object is a struct, so the refreshed copy must be written back for the
                        // new Value and ClubColor to reach the dictionary.
                        targetTemplate[clubIndexName] = existingObj;
                        errorMsg = $"既存のオブジェクトの色を更新しました: {clubIndexName}";
                    }
                    else
                    {
                        // 新規追加の場合は、新しい Object を作成
                        var newObj = new Object
                        {
                            ClubIndexName = clubIndexName,
                            Value = Instantiate(gameObjectPrefab),
                            ClubColor = color
                        };
                        // 新規オブジェクトに対してレンダラーの色変更処理を実行
                        SetRendererColor(newObj.Value, color);
                        // The entry is stored only after SetRendererColor has run, so if
                        // recoloring throws, the club stays absent from the map.
                        targetTemplate[clubIndexName] = newObj;
                        errorMsg = $"新しいオブジェクトを追加しました: {clubIndexName}";
                    }
                    transfer.Output(Transfer.Logging.Level.Information, $"{funcName},{errorMsg}");
                }
                catch (System.Exception e)
                {
                    // The error log carries the message set before the failure, followed by the
                    // exception message.
                    errorMsg += $",{e.Message}";
                    transfer.Output(Transfer.Logging.Level.Error, $"{funcName},{errorMsg}");
                }
            }

            /// <summary>
            /// 初期化処理
            /// </summary>
            protected override void Awake()
            {
                // funcName and errorMsg only serve the error log below, which then reads
                // ",message".
                string funcName = name + ".Animation.Awake()";
                string errorMsg = "";

                var transfer = Transfer.Manager.Instance;
                try
                {
                    // The base class is initialized first, and then the state that OnUpdate and
                    // Draw rely on.
                    base.Awake();

                    // _informations and _sequence exist only from here on, so if base.Awake
                    // throws, both stay null and later calls to OnUpdate or Draw fail on them.
                    _informations = new List<Information>();
                    // An empty sequence is created so that the Kill calls in OnUpdate and
                    // OnDestroy always have an object to act on.
                    _sequence = DOTween.Sequence();
                }
                catch (System.Exception e)
                {
                    errorMsg += $",{e.Message}";
                    transfer.Output(Transfer.Logging.Level.Error, $"{funcName},{errorMsg}");
                }
            }

            /// <summary>
            /// Tears down in order: base cleanup, then the replay, then the child objects, with any
            /// exception logged at Error level.
            /// </summary>
            protected override void OnDestroy()
            {
                string funcName = name + ".Animation.OnDestroy()";
                string errorMsg = "";

                var transfer = Transfer.Manager.Instance;
                try
                {
                    base.OnDestroy();

                    // The replay sequence would otherwise go on and call Draw on this destroyed
                    // component.
                    _sequence.Kill();
                    OnClear();
                }
                catch (System.Exception e)
                {
                    errorMsg += $",{e.Message}";
                    transfer.Output(Transfer.Logging.Level.Error, $"{funcName},{errorMsg}");
                }
            }

            /// <summary>
            /// Destroys every direct child of this object, which covers the per-shot clones and the
            /// path templates, but not the object templates at the scene root.
            /// </summary>
            protected override void OnClear()
            {
                string funcName = name + ".Animation.OnClear()";
                string errorMsg = "";

                var transfer = Transfer.Manager.Instance;
                try
                {
                    // The static lock keeps clearing from interleaving with another instance's
                    // rebuild in OnUpdate, and Monitor locks are reentrant, so nesting under
                    // OnUpdate would not deadlock.
                    lock (_async)
                    {
                        // Destroy is deferred to the end of the frame, so the children stay
                        // enumerable while the loop runs and remain valid objects until then.
                        foreach (Transform tr in gameObject.transform)
                        {
                            Destroy(tr.gameObject);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    errorMsg += $",{e.Message}";
                    transfer.Output(Transfer.Logging.Level.Error, $"{funcName},{errorMsg}");
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            private string Convert(int index)
            {
                // Maps a position to a label: 0 or any negative index gives the fixed master
                // label, and positive indexes give letters.
                string label = "マスター";
                if (0 < index)
                {
                    // Worked values: 1 gives 'A', 2 gives 'B' and 3 gives 'C'. There is no wrap
                    // after 'Z', so 27 gives the character after 'Z'.
                    label = ((char)('A' + (index - 1))).ToString();
                }
                return label;
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="lineRenderer"></param>
            /// <param name="dottedLineColor"></param>
            private void SetLineRendererDotted(
                LineRenderer lineRenderer,
                Color dottedLineColor
                )
            {
                // Gives a line a dashed look by drawing a tiled two-color texture on an
                // Unlit/Texture material.
                string funcName = name + ".Animation.SetLineRendererDotted()";
                string errorMsg = "";

                var transfer = Transfer.Manager.Instance;
                try
                {
                    // A null line renderer changes nothing, but the Information log is still
                    // written, with an empty message.
                    if (lineRenderer != null)
                    {
                        var shader = Shader.Find("Unlit/Texture");
                        if (shader != null)
                        {
                            // 色とテクスチャの設定
                            lineRenderer.textureMode = LineTextureMode.Tile;
                            // The whole material is replaced, so a color set earlier by
                            // SetRendererColor is discarded, and the line's color now comes from
                            // the texture pixels.
                            lineRenderer.material = new Material(shader);

                            // 点線を模したテクスチャを生成
                            Texture2D dottedTexture = GenerateDottedTexture(dottedLineColor);
                            // This reads back the material just assigned and puts the generated
                            // texture on it.
                            lineRenderer.material.mainTexture = dottedTexture;
                            // A scale of (1,1) leaves how often the pattern repeats to the Tile
                            // texture mode set above.
                            lineRenderer.material.mainTextureScale = new Vector2(1, 1); // テクスチャの繰り返しを調整
                            errorMsg = $"シェーダー設定済み";
                        }
                        else
                        {
                            // When the shader is missing, the line keeps its previous material and
                            // is drawn solid.
                            errorMsg = "SetLineRendererDotted: シェーダー 'Unlit/Texture' が見つかりません。";
                        }
                    }
                    // One Information line is written per call, whether or not the shader was
                    // found.
                    transfer.Output(Transfer.Logging.Level.Information, $"{funcName},{errorMsg}");
                }
                catch (System.Exception e)
                {
                    errorMsg += $",{e.Message}";
                    transfer.Output(Transfer.Logging.Level.Error, $"{funcName},{errorMsg}");
                }
            }

            // 点線テクスチャを生成するメソッド
            private Texture2D GenerateDottedTexture(
                Color color
                )
            {
                // 2x2の小さいテクスチャを作成
                Texture2D texture = new Texture2D(2, 2);

                // 透明部分（Gap）
                texture.SetPixel(0, 0, Color.clear);
                // Both rows have the same layout: column 0 is transparent and column 1 is the line
                // color, so along the line's length each tile is half gap and half dash.
                texture.SetPixel(1, 0, color);

                // ドット部分（Dash）
                texture.SetPixel(0, 1, Color.clear);
                // Keeping the second row the same as the first means the pattern does not change
                // across the line's width.
                texture.SetPixel(1, 1, color);

                // Apply uploads the SetPixel changes to the GPU, and without it the texture would
                // render with its initial content.
                texture.Apply(); // テクスチャを確定
                return texture;
            }

            /// <summary>
            /// Rebuilds the whole display from Result.Manager's current shots. It clears the old
            /// children, refreshes templates, clones objects per shot and frame and then starts
            /// Draw.
            /// </summary>
            protected override void OnUpdate()
            {
                string funcName = name + ".Animation.OnUpdate()";
                string errorMsg = "";

                var transfer = Transfer.Manager.Instance;
                // Setting supplies the Equipment flags that mirror club heads and adjust face
                // angles, and Result supplies the shots.
                var setting = Setting.Manager.Instance;
                var result = Result.Manager.Instance;
                try
                {
                    var configuration = setting.GetConfiguration();

                    // OnClear is called before this method's own lock, and it takes the same lock
                    // itself.
                    OnClear();

                    lock (_async)
                    {
                        // Shots are read under the lock, so two Animation instances never rebuild
                        // at the same time.
                        var shots = result.Shots();
                        // clubCounts marks which clubs have had their templates refreshed in this
                        // update and numbers each club's shots. For example, for shots on clubs
                        // "1W", "1W" and "7I", the name suffixes come out as _1, _2 and _1.
                        var clubCounts = new Dictionary<string, int>();

                        // The old entries point at clones that OnClear has just destroyed, so they
                        // are dropped before new ones are collected.
                        _informations.Clear();
                        // The previous replay is killed so it stops tweening objects about to be
                        // destroyed, and if no shot is collected below, nothing plays.
                        _sequence.Kill();

                        // The zero-based shot index is paired with each shot only for the Debug
                        // log, where it is printed one-based.
                        foreach (var (shot, shot_index) in shots.Select((shot, shot_index) => (shot, shot_index)))
                        {
                            LineRenderer ball_path = null;
                            LineRenderer face_path = null;
                            GameObject ball = null;
                            GameObject face = null;
                            GameObject shaft = null;
                            GameObject head = null;
                            GameObject speed_max = null;

                            // Templates for a club are refreshed once per update, on its first
                            // shot, and later shots of the same club reuse them.
                            if (!clubCounts.ContainsKey(shot.ClubIndexName))
                            {
                                clubCounts[shot.ClubIndexName] = 0;

                                // Each shot's club color is parsed once here, and a code that does
                                // not parse gives white templates.
                                Color shot_path_color = GetColorFromHexString(shot.ClubColor);

                                // All seven templates are prepared for every new club, both the
                                // driver and the iron ones, whatever the club's category.
                                AddPath(shot.ClubIndexName, masterLineRendererPrefabBallPath, TemplateBallPath_D, shot_path_color);
                                // The dotted material is applied to the ball path template, so
                                // every ball path clone of this club inherits the dashed look.
                                SetLineRendererDotted(TemplateBallPath_D[shot.ClubIndexName].Value, shot_path_color);

                                AddPath(shot.ClubIndexName, masterLineRendererPrefabFacePath, TemplateFacePath_D, shot_path_color);
                                AddObject(shot.ClubIndexName, masterGameObjectPrefabBall, TemplateBall_D, shot_path_color);
                                AddObject(shot.ClubIndexName, masterGameObjectPrefabFace, TemplateFace_D, shot_path_color);
                                AddObject(shot.ClubIndexName, masterGameObjectPrefabDriver, TemplateDriver_D, shot_path_color);
                                AddObject(shot.ClubIndexName, masterGameObjectPrefabIron, TemplateIron_D, shot_path_color);
                                AddObject(shot.ClubIndexName, masterGameObjectPrefabMaxSpeed, TemplateHeadSpeedMax_D, shot_path_color);
                            }
                            clubCounts[shot.ClubIndexName]++;

                            Path path_value;
                            Object object_value;

                            // If the ball path entry is missing, a plain path is built from
                            // lineRendererPrefab, without a club color and without a parent.
                            if (!TemplateBallPath_D.TryGetValue(shot.ClubIndexName, out path_value))
                            {
                                path_value = new Path
                                {
                                    ClubIndexName = shot.ClubIndexName,
                                    Value = Instantiate(lineRendererPrefab)
                                };
                                TemplateBallPath_D[shot.ClubIndexName] = path_value;
                            }
                            // Instantiating a LineRenderer clones its whole GameObject and returns
                            // the component, and parenting under this transform makes OnClear
                            // remove it.
                            ball_path = Instantiate(TemplateBallPath_D[shot.ClubIndexName].Value, transform);
                            if (ball_path != null)
                            {
                                // The clone is activated explicitly, because Instantiate copies
                                // the active state of its source.
                                ball_path.gameObject.SetActive(true);
                                ball_path.name = "ボールパス";
                                ball_path.name += shot.ClubIndexName;
                                // Names are club name plus per-club shot number; ToString("D")
                                // writes the plain integer, for example 1W_2.
                                ball_path.name += "_" + clubCounts[shot.ClubIndexName].ToString("D");
                            }

                            if (!TemplateFacePath_D.TryGetValue(shot.ClubIndexName, out path_value))
                            {
                                TemplateFacePath_D[shot.ClubIndexName] = path_value;
                            }
                            // With an empty club name, no face path, ball, face, shaft or head is
                            // cloned. Ball and head then stay null, so that shot never gets an
                            // Information entry.
                            if (!string.IsNullOrEmpty(shot.ClubIndexName))
                            {
                                face_path = Instantiate(TemplateFacePath_D[shot.ClubIndexName].Value, transform);
                                face_path.gameObject.SetActive(true);
                                face_path.name = "フェースパス";
                                face_path.name += shot.ClubIndexName;
                                face_path.name += "_" + clubCounts[shot.ClubIndexName].ToString("D");
                            }

                            if (!TemplateBall_D.TryGetValue(shot.ClubIndexName, out object_value))
                            {
                                TemplateBall_D[shot.ClubIndexName] = object_value;
                            }
                            if (!string.IsNullOrEmpty(shot.ClubIndexName))
                            {
                                ball = Instantiate(TemplateBall_D[shot.ClubIndexName].Value, transform);
                                ball.name = "ボール";
                                ball.name += shot.ClubIndexName;
                                ball.name += "_" + clubCounts[shot.ClubIndexName].ToString("D");
                            }

                            if (!TemplateFace_D.TryGetValue(shot.ClubIndexName, out object_value))
                            {
                                TemplateFace_D[shot.ClubIndexName] = object_value;
                            }
                            if (!string.IsNullOrEmpty(shot.ClubIndexName))
                            {
                                face = Instantiate(TemplateFace_D[shot.ClubIndexName].Value, transform);
                                face.name = "フェース";
                                face.name += shot.ClubIndexName;
                                face.name += "_" + clubCounts[shot.ClubIndexName].ToString("D");

                                // The shaft is cloned from the same face template as the face.
                                // Each per-frame shaft copy later gets its own two line points.
                                shaft = Instantiate(TemplateFace_D[shot.ClubIndexName].Value, transform);
                                shaft.name = "シャフト";
                                shaft.name += shot.ClubIndexName;
                                shaft.name += "_" + clubCounts[shot.ClubIndexName].ToString("D");
                            }

                            // ClubCategory 1 takes the driver template, and any other value takes
                            // the iron template.
                            if (shot.ClubCategory == 1)
                            {
                                if (!TemplateDriver_D.TryGetValue(shot.ClubIndexName, out object_value))
                                {
                                    TemplateDriver_D[shot.ClubIndexName] = object_value;
                                }
                                if (!string.IsNullOrEmpty(shot.ClubIndexName))
                                {
                                    head = Instantiate(
                                        TemplateDriver_D[shot.ClubIndexName].Value,
                                        transform
                                        );
                                    head.name = "ドライバー";
                                    head.name += shot.ClubIndexName;
                                    head.name += "_" + clubCounts[shot.ClubIndexName].ToString("D");

                                    // Head scale follows the Equipment flags. LeftOrigin with
                                    // FlipSideUp sets x to -1, and LeftOrigin without it sets z to
                                    // -1. Without LeftOrigin, FlipSideUp sets both x and z to -1,
                                    // and otherwise z is set to 1. Unset axes keep the template's
                                    // scale.
                                    Vector3 ls = head.transform.localScale;
                                    if (configuration.Equipment.LeftOrigin)
                                    {
                                        if (configuration.Equipment.FlipSideUp)
                                        {
                                            ls.x = -1f;
                                        }
                                        else
                                        {
                                            ls.z = -1f;
                                        }
                                    }
                                    else
                                    {
                                        if (configuration.Equipment.FlipSideUp)
                                        {
                                            ls.x = -1f;
                                            ls.z = -1f;
                                        }
                                        else
                                        {
                                            ls.z = 1f;
                                        }
                                    }
                                    head.transform.localScale = ls;
                                }
                            }
                            else
                            {
                                if (!TemplateIron_D.TryGetValue(shot.ClubIndexName, out object_value))
                                {
                                    TemplateIron_D[shot.ClubIndexName] = object_value;
                                }
                                if (!string.IsNullOrEmpty(shot.ClubIndexName))
                                {
                                    head = Instantiate(
                                        TemplateIron_D[shot.ClubIndexName].Value,
                                        transform
                                        );
                                    head.name = "アイアン";
                                    head.name += shot.ClubIndexName;
                                    head.name += "_" + clubCounts[shot.ClubIndexName].ToString("D");

                                    // Same mirroring table as the driver branch, applied to the
                                    // iron head.
                                    Vector3 ls = head.transform.localScale;
                                    if (configuration.Equipment.LeftOrigin)
                                    {
                                        if (configuration.Equipment.FlipSideUp)
                                        {
                                            ls.x = -1f;
                                        }
                                        else
                                        {
                                            ls.z = -1f;
                                        }
                                    }
                                    else
                                    {
                                        if (configuration.Equipment.FlipSideUp)
                                        {
                                            ls.x = -1f;
                                            ls.z = -1f;
                                        }
                                        else
                                        {
                                            ls.z = 1f;
                                        }
                                    }
                                    head.transform.localScale = ls;
                                }
                            }

                            // The speed marker is cloned without an empty-name check, so every
                            // shot gets one.
                            if (!TemplateHeadSpeedMax_D.TryGetValue(shot.ClubIndexName, out object_value))
                            {
                                TemplateHeadSpeedMax_D[shot.ClubIndexName] = object_value;
                            }
                            speed_max = Instantiate(TemplateHeadSpeedMax_D[shot.ClubIndexName].Value, transform);
                            speed_max.name = "ヘッド最高速";
                            speed_max.name += shot.ClubIndexName;
                            speed_max.name += "_" + clubCounts[shot.ClubIndexName].ToString("D");

                            // Both maps are keyed 0, 1, 2 and so on in the order the copies are
                            // made, and only copies of animated shots are kept.
                            var face_list = new Dictionary<int, GameObject>();
                            var shaft_list = new Dictionary<int, GameObject>();
                            int face_index = 1;
                            int shaft_index = 1;
                            // face_index and shaft_index only number the per-frame copies by name
                            // from 001, while the frame index feeds the log.
                            foreach (var (frame, frame_index) in shot.Frames.Select((frame, frame_index) => (frame, frame_index)))
                            {
                                // The ball path needs a valid ball in the frame, and the shot must
                                // both show its club path and be animated.
                                if (ball_path != null && frame.Ball.Valid && shot.ShowClubPath && shot.ValidAnimation)
                                {
                                    // コピーを作成して値を操作（他メソッド・画面に影響を与えないように）
                                    Coordinate.Vector ball_location = frame.Ball.Location.Clone();

                                    // The line grows by one point and the new point is written
                                    // last, so points follow frame order, and invalid frames are
                                    // skipped, leaving a straight segment between valid ones.
                                    ball_path.positionCount++;
                                    ball_path.SetPosition(
                                        ball_path.positionCount - 1,
                                        new Vector3((float)ball_location.X, (float)ball_location.Y, (float)ball_location.Z)
                                        );
                                }

                                // Face angles are adjusted only on frames with a valid face, and
                                // only those frames get a Degree written back.
                                if (frame.Face.Valid)
                                {
                                    // コピーを作成して値を操作（他メソッド・画面に影響を与えないように）
                                    Coordinate.Vector face_location = frame.Face.Location.Clone();

                                    errorMsg = "Shot:" + (shot_index + 1).ToString();
                                    errorMsg += ",Frame:" + (frame_index + 1).ToString();

                                    errorMsg += ",Degree,Y:";
                                    Coordinate.Vector face_degree = frame.Face.OriginDegree.Clone();
                                    errorMsg += face_degree.Y.ToString();
                                    // The Y angle gets 90 added, and with LeftOrigin it is then
                                    // mirrored. For example, an origin Y of 10 becomes 100, and
                                    // 180 - 100 = 80 with LeftOrigin, or stays 100 without it.
                                    face_degree.Y += 90.00f;
                                    errorMsg += "," + face_degree.Y.ToString();
                                    if (configuration.Equipment.LeftOrigin)
                                    {
                                        face_degree.Y = 180.00f - face_degree.Y;
                                        errorMsg += "," + face_degree.Y.ToString();
                                        errorMsg += ",Z:" + face_degree.Z.ToString();
                                        if (!configuration.Equipment.FlipSideUp)
                                        {
                                            // Taken with the other branch, Z is negated exactly
                                            // when LeftOrigin and FlipSideUp differ.
                                            face_degree.Z *= -1.0f;
                                            errorMsg += "," + face_degree.Z.ToString();
                                        }
                                    }
                                    else
                                    {
                                        errorMsg += ",Z:";
                                        if (configuration.Equipment.FlipSideUp)
                                        {
                                            face_degree.Z *= -1.0f;
                                            errorMsg += "," + face_degree.Z.ToString();
                                        }
                                    }
                                    errorMsg += ",X:" + face_degree.X.ToString();
                                    // X is negated whenever FlipSideUp is off, regardless of
                                    // origin.
                                    if (!configuration.Equipment.FlipSideUp)
                                    {
                                        face_degree.X *= -1.0f;
                                        errorMsg += "," + face_degree.X.ToString();
                                    }
                                    // Every valid face frame writes one Debug line holding the
                                    // shot and frame numbers and each angle step.
                                    transfer.Output(Transfer.Logging.Level.Debug, $"{funcName},{errorMsg}");

                                    Vector3 location = new Vector3((float)face_location.X, (float)face_location.Y, (float)face_location.Z);
                                    // The adjusted angles are stored on the frame before the shot
                                    // is cloned into Information, and Draw reads this Degree to
                                    // rotate the head.
                                    frame.Face.Degree = face_degree.Clone();

                                    // Unlike the ball path, the face path requires ShowClubPath
                                    // but not ValidAnimation.
                                    if (face_path != null && shot.ShowClubPath)
                                    {
                                        face_path.positionCount++;
                                        face_path.SetPosition(
                                            face_path.positionCount - 1,
                                            location
                                            );
                                    }

                                    // Each copy is cloned from this shot's face instance, so it
                                    // carries that name plus a three-digit suffix such as _001.
                                    if (shot.ShowFace && face != null)
                                    {
                                        var temp_face = Instantiate(face, transform);
                                        temp_face.SetActive(true);
                                        temp_face.name = face.name + "_" + face_index.ToString("D3");
                                        ++face_index;

                                        temp_face.transform.localPosition = location;
                                        // Only the root is placed at the face location. The
                                        // rotation goes on the child line renderer's transform,
                                        // with Euler angles ordered as (Z, Y, X) from the adjusted
                                        // degrees.
                                        var lr = temp_face.GetComponentInChildren<LineRenderer>();
                                        if (lr != null)
                                        {
                                            lr.transform.localRotation = Quaternion.Euler(
                                                (float)face_degree.Z,
                                                (float)face_degree.Y,
                                                (float)face_degree.X
                                                );
                                        }

                                        if (shot.ValidAnimation)
                                        {
                                            // Using Count as the key appends in frame order
                                            // without gaps.
                                            face_list[face_list.Count] = temp_face;
                                        }
                                    }

                                }

                                // Shaft copies depend on the frame's own shaft validity and
                                // ShowShaft, not on the face.
                                if (frame.Shaft.Valid && shot.ShowShaft && shaft != null)
                                {
                                    var temp_shaft = Instantiate(shaft, transform);
                                    temp_shaft.SetActive(true);
                                    temp_shaft.name = shaft.name + "_" + shaft_index.ToString("D3");
                                    ++shaft_index;

                                    temp_shaft.SetActive(true);

                                    var lr = temp_shaft.GetComponentInChildren<LineRenderer>();
                                    if (lr != null)
                                    {
                                        for (int i = 0; i < lr.positionCount; i++)
                                        {
                                            // コピーを作成して値を操作（他メソッド・画面に影響を与えないように）
                                            Coordinate.Vector shaft_point = new Coordinate.Vector();
                                            // Point 0 takes the shaft line's start and point 1 its
                                            // end, and any further point of the template gets a
                                            // freshly constructed Coordinate.Vector.
                                            switch (i)
                                            {
                                                case 0:
                                                    shaft_point = frame.Shaft.Line.Start.Clone();
                                                    break;
                                                case 1:
                                                    shaft_point = frame.Shaft.Line.End.Clone();
                                                    break;
                                            }
                                            lr.SetPosition(i, new Vector3((float)shaft_point.X, (float)shaft_point.Y, (float)shaft_point.Z));
                                        }
                                    }

                                    if (shot.ValidAnimation)
                                    {
                                        // Shaft copies are kept in shaft_list only for animated
                                        // shots, like the face copies.
                                        shaft_list[shaft_list.Count] = temp_shaft;
                                    }
                                }
                            }

                            if (speed_max != null)
                            {
                                // The marker is placed once at the shot's maximum club speed
                                // location and is not animated.
                                Coordinate.Vector speed_max_location = shot.ClubSpeedMax;
                                speed_max.transform.localPosition = new Vector3((float)speed_max_location.X, (float)speed_max_location.Y, (float)speed_max_location.Z);
                            }

                            // Only animated shots with a ball, head and speed marker take part in
                            // the replay. Other shots keep their static paths and copies on
                            // screen.
                            if (shot.ValidAnimation && ball != null && head != null && speed_max != null)
                            {
                                var information = new Information();
                                // Draw works on this clone of the shot, which already carries the
                                // Degree values written above.
                                information.Shot = shot.Clone();
                                information.Ball = ball;
                                information.Head = head;
                                information.SpeedMax = speed_max;
                                // Faces gets its own dictionary copied from face_list, so clearing
                                // face_list later would not change it.
                                information.Faces = new Dictionary<int, GameObject>(face_list);
                                _informations.Add(information);
                            }
                        }

                        // With no animated shot, Draw is not called, and the sequence killed above
                        // stays dead.
                        if (0 < _informations.Count)
                        {
                            Draw();
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // The stack trace is appended, and since errorMsg may still hold the last face
                    // angle log, the error line can start with that text.
                    errorMsg += $",{e.Message}{e.StackTrace}";
                    transfer.Output(Transfer.Logging.Level.Error, $"{funcName},{errorMsg}");
                }
            }

            /// <summary>
            /// Makes every renderer in the hierarchy fully transparent and then activates the
            /// object, so Draw's first Alpha call can fade it in. The parameter name shadows the
            /// component's own gameObject property.
            /// </summary>
            private void Initialize(
                ref GameObject gameObject
                )
            {
                if (gameObject != null)
                {
                    // Walks the root and its active descendants, as GetComponentsInChildren does
                    // without arguments.
                    var transforms = gameObject.GetComponentsInChildren<Transform>();
                    foreach (var tr in transforms)
                    {
                        if (tr == null) continue;

                        // Rendererコンポーネントの処理
                        var renderer = tr.GetComponent<Renderer>();
                        // A transform without a renderer or material is skipped entirely, so its
                        // line renderer check below is also skipped.
                        if (renderer == null || renderer.material == null) continue;
                        Color baseRendererColor = renderer.material.color;
                        // Only alpha is zeroed, and RGB keeps the club color set earlier.
                        baseRendererColor.a = 0f;
                        renderer.material.color = baseRendererColor;

                        // LineRendererコンポーネントの処理
                        var lineRenderer = tr.GetComponent<LineRenderer>();
                        // A LineRenderer is also the Renderer handled just above, so this writes
                        // the same alpha to the same material again.
                        if (lineRenderer != null && lineRenderer.material != null)
                        {
                            Color baseLineRendererColor = lineRenderer.material.color;
                            baseLineRendererColor.a = 0f;
                            lineRenderer.material.color = baseLineRendererColor;
                        }
                    }
                    // The object is activated only after its alpha is zero, so it does not show at
                    // full opacity before the fade-in.
                    gameObject.SetActive(true);
                }
            }

            /// <summary>
            /// Adds one DOTween.ToAlpha tween per renderer in the hierarchy, taking each material's
            /// alpha to end over duration.
            /// </summary>
            private void Alpha(
                ref Sequence sequence,
                ref GameObject gameObject,
                ref bool first,
                float end,
                float duration
                )
            {
                if (gameObject != null)
                {
                    var transforms = gameObject.GetComponentsInChildren<Transform>();
                    foreach (var tr in transforms)
                    {
                        if (tr == null)
                        {
                            continue;
                        }

                        var renderer = tr.GetComponent<Renderer>();
                        if (renderer == null || renderer.material == null)
                        {
                            continue;
                        }

                        // While first is true, the tween is appended and starts a new step after
                        // the previous one ends, and after that every tween is joined and runs
                        // alongside it. Because first is passed by ref, Draw's current step and
                        // all objects in it share one group.
                        if (first)
                        {
                            sequence.Append(DOTween.ToAlpha(
                                () => renderer.material.color,
                                color => renderer.material.color = color,
                                end,
                                duration
                            ));
                        }
                        else
                        {
                            sequence.Join(DOTween.ToAlpha(
                                () => renderer.material.color,
                                color => renderer.material.color = color,
                                end,
                                duration
                            ));
                        }

                        // first is cleared only once a renderer has been found, so an object with
                        // no renderer leaves the next caller to open the step.
                        first = false;
                    }
                }
            }

            /// <summary>
            /// Builds the replay from _informations. Each frame becomes one step in which every
            /// shot's ball and head move together, and then all fade out, the sequence pauses and
            /// it restarts through OnComplete.
            /// </summary>
            private void Draw()
            {
                var configuration = Setting.Manager.Instance.GetConfiguration();
                // The sequence that is finishing or already running is killed before a new one is
                // built, so two replays never drive the same objects.
                _sequence.Kill();
                _sequence = DOTween.Sequence();

                // Both values start at -1 to mean "not set yet" and end as the largest impact
                // frame and the largest number of frames from impact to the end among all shots.
                int ball_impact_offset = -1;
                int ball_impact_frame_max = -1;
                foreach (var information in _informations)
                {
                    // Shots with a negative impact frame are left out of the alignment, the
                    // stepping and Initialize.
                    if (0 <= information.Shot.ImpactFrame)
                    {
                        int impact_frame = (int)information.Shot.ImpactFrame;
                        // Worked example: with shot A at impact 10 of 40 frames and shot B at
                        // impact 15 of 30 frames, the offset becomes 15.
                        if (ball_impact_offset < 0 || ball_impact_offset < impact_frame)
                        {
                            ball_impact_offset = impact_frame;
                        }
                        // From the same example, A has 40 - 10 = 30 frames from impact on and B
                        // has 30 - 15 = 15, so the maximum is 30.
                        if (ball_impact_frame_max < 0 || ball_impact_frame_max < information.Shot.Frames.Count - impact_frame)
                        {
                            ball_impact_frame_max = information.Shot.Frames.Count - impact_frame;
                        }

                        // Ball and head are reset to transparent on every pass, so each loop
                        // starts hidden and fades back in.
                        Initialize(ref information.Ball);
                        Initialize(ref information.Head);
                    }
                }

                // Each map counts, per shot index, the frame steps since that shot's last valid
                // frame, and a shot is absent until its first valid frame.
                var wait_counts = new Dictionary<int, int>();
                var wait_counts_face = new Dictionary<int, int>();
                // first is shared across shots and reset per frame step, so each step is one
                // appended group with the other tweens joined to it.
                bool first = true;

                // The loop covers offset plus maximum steps, 15 + 30 = 45 in the example. If no
                // shot has an impact frame of 0 or more, both values stay -1, the bound is -2 and
                // no steps are built.
                for (int frame_index = 0; frame_index < ball_impact_offset + ball_impact_frame_max; ++frame_index)
                {
                    first = true;

                    for (int index = 0; index < _informations.Count; index++)
                    {
                        if (0 <= _informations[index].Shot.ImpactFrame)
                        {
                            // Shifting by the offset lines every shot's impact up at step offset.
                            // In the example, A reads frame 10 and B reads frame 15 at step 15,
                            // and A only begins at step 5.
                            int shot_frame = (int)_informations[index].Shot.ImpactFrame - ball_impact_offset + frame_index;
                            // Steps before a shot's first frame or after its last are skipped for
                            // that shot, so shorter shots sit still while others move.
                            if (0 <= shot_frame && _informations[index].Shot.Frames.Count > shot_frame)
                            {
                                // A ball frame needs both a valid flag and a location to count,
                                // and anything else only lengthens the wait to the next valid
                                // frame.
                                if (_informations[index].Shot.Frames[shot_frame].Ball.Valid && _informations[index].Shot.Frames[shot_frame].Ball.Location != null)
                                {
                                    Coordinate.Vector adjust_value = _informations[index].Shot.Frames[shot_frame].Ball.Location.Clone();
                                    Vector3 target_value = new Vector3(
                                        (float)adjust_value.X,
                                        (float)adjust_value.Y,
                                        (float)adjust_value.Z
                                        );

                                    // The move duration is _interval times the steps since the
                                    // last valid frame. For example, with a valid frame, two
                                    // invalid ones and then a valid one, the count reaches 3 and
                                    // the move takes 1.5 seconds.
                                    float duration = _interval;
                                    if (wait_counts.ContainsKey(index))
                                    {
                                        duration *= wait_counts[index];
                                    }

                                    // On the first valid frame the ball is placed directly and
                                    // faded in over 0.1 seconds, with no move tween.
                                    if (!wait_counts.ContainsKey(index))
                                    {
                                        if (_informations[index].Ball != null)
                                        {
                                            _informations[index].Ball.transform.localPosition = target_value;
                                            // The alpha target is 1, undoing the transparency set
                                            // by Initialize.
                                            Alpha(ref _sequence, ref _informations[index].Ball, ref first, 1f, 0.1f);
                                        }
                                    }
                                    else
                                    {
                                        if (_informations[index].Ball != null)
                                        {
                                            // A linear move keeps the ball's speed constant
                                            // between recorded points.
                                            if (first)
                                            {
                                                _sequence.Append(_informations[index].Ball.transform.DOLocalMove(target_value, duration).SetEase(Ease.Linear));
                                            }
                                            else
                                            {
                                                _sequence.Join(_informations[index].Ball.transform.DOLocalMove(target_value, duration).SetEase(Ease.Linear));
                                            }
                                            first = false;
                                        }
                                    }

                                    // The count restarts at 1 after each valid frame, so the next
                                    // move spans one interval unless more invalid frames follow.
                                    wait_counts[index] = 1;
                                }
                                else
                                {
                                    if (wait_counts.ContainsKey(index))
                                    {
                                        wait_counts[index] += 1;
                                    }
                                }

                                // The head follows the face frames, with their own wait counts
                                // separate from the ball's.
                                if (_informations[index].Shot.Frames[shot_frame].Face.Valid && _informations[index].Shot.Frames[shot_frame].Face.Location != null)
                                {
                                    Coordinate.Vector adjust_value_location = _informations[index].Shot.Frames[shot_frame].Face.Location.Clone();
                                    Coordinate.Vector adjust_value_degree = _informations[index].Shot.Frames[shot_frame].Face.Degree.Clone();

                                    Vector3 target_value_location = new Vector3(
                                        (float)adjust_value_location.X,
                                        (float)adjust_value_location.Y,
                                        (float)adjust_value_location.Z
                                        );
                                    // The angles are built as (Z, Y, X), the same order used for
                                    // the face copies in OnUpdate.
                                    Vector3 target_value_degree = new Vector3(
                                        (float)adjust_value_degree.Z,
                                        (float)adjust_value_degree.Y,
                                        (float)adjust_value_degree.X
                                        );

                                    float duration = _interval;
                                    if (wait_counts_face.ContainsKey(index))
                                    {
                                        duration *= wait_counts_face[index];
                                    }

                                    // On the first valid face frame, the head is placed and given
                                    // its world rotation directly and then faded in.
                                    if (!wait_counts_face.ContainsKey(index))
                                    {
                                        if (_informations[index].Head != null)
                                        {
                                            _informations[index].Head.transform.localPosition = target_value_location;
                                            // This sets the world rotation, while later steps
                                            // tween the local rotation.
                                            _informations[index].Head.transform.rotation = Quaternion.Euler(target_value_degree);
                                            Alpha(ref _sequence, ref _informations[index].Head, ref first, 1f, 0.1f);
                                        }
                                    }
                                    else
                                    {
                                        if (_informations[index].Head != null)
                                        {
                                            if (first)
                                            {
                                                _sequence.Append(_informations[index].Head.transform.DOLocalMove(target_value_location, duration).SetEase(Ease.Linear));
                                            }
                                            else
                                            {
                                                _sequence.Join(_informations[index].Head.transform.DOLocalMove(target_value_location, duration).SetEase(Ease.Linear));
                                            }

                                            // The rotation is always joined to the move just
                                            // added, so both run over the same duration.
                                            _sequence.Join(_informations[index].Head.transform.DOLocalRotate(target_value_degree, duration).SetEase(Ease.Linear));
                                            first = false;
                                        }
                                    }

                                    // The head's wait count restarts at 1, like the ball's.
                                    wait_counts_face[index] = 1;
                                }
                                else
                                {
                                    if (wait_counts_face.ContainsKey(index))
                                    {
                                        wait_counts_face[index] += 1;
                                    }
                                }
                            }
                        }
                    }
                }

                // Resetting first makes the first fade tween append after the last movement step
                // and the rest join it, so all balls and heads fade out together over _alpha
                // seconds.
                first = true;
                foreach (var information in _informations)
                {
                    // The fade-out covers every collected shot, including those with no impact
                    // frame that were never stepped.
                    Alpha(ref _sequence, ref information.Ball, ref first, 0f, _alpha);
                    Alpha(ref _sequence, ref information.Head, ref first, 0f, _alpha);
                }

                // After the fade, the sequence waits _wait seconds, and OnComplete then rebuilds
                // it, so the replay loops until OnUpdate or OnDestroy kills it.
                _sequence.AppendInterval(_wait).OnComplete(() => OnComplete());
                // StartUp turns DOTween's autoplay off, so the built sequence is started here.
                _sequence.Play();
            }

            /// <summary>
            /// Draw kills this finished sequence, resets alpha through Initialize and builds a
            /// fresh one from the same _informations.
            /// </summary>
            private void OnComplete()
            {
                Draw();
            }

            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public LineRenderer masterLineRendererPrefabBallPath;
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public LineRenderer masterLineRendererPrefabFacePath;
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public GameObject masterGameObjectPrefabBall;
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public GameObject masterGameObjectPrefabFace;
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public GameObject masterGameObjectPrefabDriver;
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public GameObject masterGameObjectPrefabIron;
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public GameObject masterGameObjectPrefabMaxSpeed;
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public Material masterMaterial;
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public LineRenderer lineRendererPrefab;

            /// <summary>
            /// 
            /// </summary>
            [System.Serializable]
            public struct Path
            {
                /// <summary>
                /// Path is a struct, so code that reads it out of a dictionary gets a copy and must
                /// store it back for changes to stick.
                /// </summary>
                [SerializeField]
                public string ClubIndexName;        // 鍵情報を保持する用
                [SerializeField]
                public LineRenderer Value;
                /// <summary>
                /// The color this club's templates were last tinted with, set by AddPath.
                /// </summary>
                [SerializeField]
                public Color ClubColor;
            }
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public List<Path> TemplateBallPath = new List<Path>();
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public Dictionary<string, Path> TemplateBallPath_D = new Dictionary<string, Path>();

            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public List<Path> TemplateFacePath = new List<Path>();
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public Dictionary<string, Path> TemplateFacePath_D = new Dictionary<string, Path>();

            /// <summary>
            /// 
            /// </summary>
            [System.Serializable]
            public struct Object
            {
                /// <summary>
                /// Inside this class, the name Object refers to this struct and not to
                /// UnityEngine.Object, and like Path it has value semantics.
                /// </summary>
                [SerializeField]
                public string ClubIndexName;        // 鍵情報を保持する用
                [SerializeField]
                public GameObject Value;
                [SerializeField]
                public Color ClubColor;
            }
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public List<Object> TemplateBall = new List<Object>();
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public Dictionary<string, Object> TemplateBall_D = new Dictionary<string, Object>();

            /// <summary>
            /// OnUpdate reads TemplateFace_D below. Unity's serializer does not store Dictionary
            /// fields, so that map only holds what AddObject puts into it at runtime.
            /// </summary>
            [SerializeField]
            public List<Object> TemplateFace = new List<Object>();
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public Dictionary<string, Object> TemplateFace_D = new Dictionary<string, Object>();

            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public List<Object> TemplateDriver = new List<Object>();
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public Dictionary<string, Object> TemplateDriver_D = new Dictionary<string, Object>();

            /// <summary>
            /// The iron template map below is read for every shot whose ClubCategory is not 1.
            /// </summary>
            [SerializeField]
            public List<Object> TemplateIron = new List<Object>();
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public Dictionary<string, Object> TemplateIron_D = new Dictionary<string, Object>();

            /// <summary>
            /// The map below holds the speed marker templates, cloned once per shot in OnUpdate.
            /// </summary>
            [SerializeField]
            public List<Object> TemplateHeadSpeedMax = new List<Object>();
            /// <summary>
            /// 
            /// </summary>
            [SerializeField]
            public Dictionary<string, Object> TemplateHeadSpeedMax_D = new Dictionary<string, Object>();

            /// <summary>
            /// Seconds per frame step in Draw, multiplied by the wait count when frames are
            /// skipped.
            /// </summary>
            private float _interval = 0.5f;
            /// <summary>
            /// Seconds taken by the final fade-out of every ball and head.
            /// </summary>
            private float _alpha = 1.5f;
            /// <summary>
            /// Seconds of pause after the fade-out before OnComplete restarts the replay.
            /// </summary>
            private float _wait = 2.0f;

            /// <summary>
            /// Static, so one lock is shared by every Animation instance, which serializes OnClear
            /// and the rebuild in OnUpdate across all of them.
            /// </summary>
            private static object _async = new object();

            /// <summary>
            /// One entry per animated shot. It pairs a copy of the shot with the scene clones that
            /// Draw moves and fades.
            /// </summary>
            public class Information
            {
                /// <summary>
                /// Draw reads the impact frame and the per-frame ball and face data from this copy.
                /// </summary>
                public Result.Shot Shot;
                public GameObject? Ball;
                public GameObject? Head;
                public GameObject? SpeedMax;
                /// <summary>
                /// Per-frame face copies keyed 0, 1, 2 and so on in frame order.
                /// </summary>
                public Dictionary<int, GameObject>? Faces;

                /// <summary>
                /// A new entry starts with an empty shot and empty faces, so Shot and Faces are not
                /// null until assigned.
                /// </summary>
                public Information()
                {
                    Shot = new();
                    Ball = null;
                    Head = null;
                    SpeedMax = null;
                    Faces = new Dictionary<int, GameObject>();
                }

                /// <summary>
                /// MemberwiseClone shares the GameObject references, while Shot and Faces are
                /// replaced with copies. A null Shot or Faces is first filled in on this source
                /// instance itself.
                /// </summary>
                public Information Clone()
                {
                    Information Clone_ = (Information)MemberwiseClone();

                    if (Shot == null)
                        Shot = new Result.Shot();
                    Clone_.Shot = Shot.Clone();

                    if (Faces == null)
                        Faces = new Dictionary<int, GameObject>();
                    // The copied dictionary has its own entries but points at the same face
                    // objects.
                    Clone_.Faces = new Dictionary<int, GameObject>(Faces);

                    return Clone_;
                }
            }

            /// <summary>
            /// Rebuilt on each OnUpdate and read by every pass of Draw, and created in Awake.
            /// </summary>
            private List<Information> _informations;
            /// <summary>
            /// The running replay. OnUpdate, Draw and OnDestroy each kill it, and Draw replaces it
            /// on every pass.
            /// </summary>
            private Sequence _sequence;
        }
    }
}
