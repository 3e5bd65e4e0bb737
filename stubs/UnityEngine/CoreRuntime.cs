// Stand-in for Unity's player loop: object registry, script messages, lifecycle, coroutines,
// Invoke timers, destruction, Instantiate copying and serialised-field defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Core
    {
        internal static bool loaded;
        internal static GameObject constructingFor;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static readonly Assembly stubs = typeof(Core).Assembly;
        static double fixedAccumulator;

        sealed class InvokeTimer
        {
            public MonoBehaviour target;
            public string method;
            public double at;
            public int frame;
        }

        // ---------------------------------------------------------------- registry

        internal static void RegisterRoot(GameObject go) { roots.Add(go); }

        // Moves t under p (null: a root, last in the root list) without any script calls.
        internal static void Link(Transform t, Transform p)
        {
            if (t.parentT != null) t.parentT.children.Remove(t);
            else roots.Remove(t.gameObject);
            t.parentT = p;
            if (p != null) p.children.Add(t);
            else roots.Add(t.gameObject);
        }

        internal static void Walk(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.rect.children) Walk(c.gameObject, into);
        }

        internal static List<GameObject> AllObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject r in roots.ToArray()) Walk(r, list);
            return list;
        }

        static List<Component> ComponentsOf(List<GameObject> objects)
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in objects) list.AddRange(go.components);
            return list;
        }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects())
            {
                foreach (Component c in go.components)
                {
                    MonoBehaviour m = c as MonoBehaviour;
                    if (m != null) list.Add(m);
                }
            }
            return list;
        }

        // ---------------------------------------------------------------- components

        internal static Component Construct(GameObject go, Type type)
        {
            GameObject saved = constructingFor;
            constructingFor = go;
            try
            {
                return (Component)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            finally
            {
                constructingFor = saved;
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || typeof(Transform).IsAssignableFrom(type))
            {
                throw new ArgumentException("AddComponent: can't add " + type.FullName);
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type named by RequireComponent is added in this stub. Unity also
                // adds the second and third types the attribute can name.
                if (req.m_Type0 != null && go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);
            }
            Component c = Construct(go, type);
            go.components.Add(c);
            ApplyDefaults(c);
            if (loaded && go.activeInHierarchy) AwakeAndEnable(new List<Component> { c });
            return c;
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo FindMessage(Type type, string name)
        {
            Dictionary<string, MethodInfo> perType;
            if (!messageCache.TryGetValue(type, out perType))
            {
                perType = new Dictionary<string, MethodInfo>();
                messageCache[type] = perType;
            }
            MethodInfo m;
            if (perType.TryGetValue(name, out m)) return m;
            m = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = mi.GetParameters();
                    bool fits = name == "OnTriggerEnter2D"
                        ? ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Collider2D))
                        : ps.Length == 0;
                    if (fits) { m = mi; break; }
                }
                if (m != null) break;
            }
            perType[name] = m;
            return m;
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            MethodInfo m = FindMessage(mb.GetType(), message);
            if (m == null) return;
            Call(mb, m, arg == null ? null : new object[] { arg });
        }

        static void Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            Console.WriteLine(e);
            StandIn.Engine.Errors.Add(e.ToString());
        }

        // ---------------------------------------------------------------- lifecycle

        internal static void AwakeAndEnable(List<Component> list)
        {
            foreach (Component c in list)
            {
                if (c.awoken || c.destroyed || !c.owner.activeInHierarchy) continue;
                c.awoken = true;
                Send(c, "Awake");
            }
            foreach (Component c in list)
            {
                if (!c.awoken || c.enabledCalled || c.destroyed || !c.EnabledSelf || !c.owner.activeInHierarchy) continue;
                c.enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Load()
        {
            loaded = true;
            List<Component> list = new List<Component>();
            foreach (GameObject go in AllObjects())
            {
                if (go.activeInHierarchy) list.AddRange(go.components);
            }
            AwakeAndEnable(list);
        }

        // Called after a change that may have changed go's activeInHierarchy (was = before).
        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (!loaded) return;
            bool now = go.activeInHierarchy;
            if (was == now) return;
            List<GameObject> objects = new List<GameObject>();
            Walk(go, objects);
            if (now)
            {
                AwakeAndEnable(ComponentsOf(objects));
            }
            else
            {
                foreach (Component c in ComponentsOf(objects)) Disable(c);
                StopCoroutinesWhere(co => !co.owner.owner.activeInHierarchy);
            }
        }

        static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Send(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!loaded || b.destroyed || b.owner == null || !b.awoken || !b.owner.activeInHierarchy) return;
            if (b.enabledFlag && !b.enabledCalled)
            {
                b.enabledCalled = true;
                Send(b, "OnEnable");
            }
            else if (!b.enabledFlag)
            {
                Disable(b);
            }
        }

        // ---------------------------------------------------------------- frame

        internal static void Frame()
        {
            if (!loaded) Load();
            Time.frames++;
            Time.frameDelta = Time.FrameTime * Time.timeScale;
            Time.now += Time.frameDelta;
            Input.down.Clear();
            Input.down.UnionWith(Input.pressed);
            Input.pressed.Clear();

            StandIn.Engine.RunLater();

            RunStarts();

            fixedAccumulator += Time.frameDelta;
            while (fixedAccumulator >= Time.FixedStep - 1e-6)
            {
                fixedAccumulator -= Time.FixedStep;
                Time.inFixedStep = true;
                try
                {
                    foreach (MonoBehaviour m in Scripts())
                    {
                        if (m.started && m.enabledCalled && !m.destroyed) Send(m, "FixedUpdate");
                    }
                    Physics2D.Step(Time.FixedStep);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }

            foreach (MonoBehaviour m in Scripts())
            {
                if (m.started && m.enabledCalled && !m.destroyed) Send(m, "Update");
            }

            // No LateUpdate message is sent in this stub. Unity calls LateUpdate on enabled
            // scripts after Update and coroutines each frame.
            RunCoroutines();
            RunInvokes();

            StandIn.Engine.RaiseTicked(Time.frameDelta);

            FlushDestroyed();
            Input.down.Clear();
        }

        static void RunStarts()
        {
            while (true)
            {
                List<MonoBehaviour> due = new List<MonoBehaviour>();
                foreach (MonoBehaviour m in Scripts())
                {
                    if (!m.started && m.enabledCalled && !m.destroyed) due.Add(m);
                }
                if (due.Count == 0) return;
                foreach (MonoBehaviour m in due)
                {
                    if (m.started || !m.enabledCalled || m.destroyed) continue;
                    m.started = true;
                    Send(m, "Start");
                }
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
        {
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.parent = parent;
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    more = false;
                }
                if (c.done) return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object y = c.routine.Current;
                c.waitingFor = null;
                c.waitFrame = Time.frames;
                c.waitUntil = Time.now;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null)
                {
                    c.waitUntil = Time.now + w.seconds;
                    return;
                }
                Coroutine inner = y as Coroutine;
                IEnumerator nested = y as IEnumerator;
                if (nested != null) inner = StartCoroutine(c.owner, nested, c);
                if (inner != null)
                {
                    if (inner.done) continue;
                    c.waitingFor = inner;
                    inner.waiters.Add(c);
                }
                // Any other yielded value, null included, resumes on a later frame. Unity instead
                // resumes WaitForFixedUpdate after the next fixed step and WaitForEndOfFrame at
                // the end of the same frame.
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (Coroutine w in c.waiters.ToArray())
            {
                if (w.done || w.waitingFor != c) continue;
                w.waitingFor = null;
                Advance(w);
            }
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            coroutines.Remove(c);
            if (c.waitingFor != null && c.waitingFor.parent == c) StopCoroutine(c.waitingFor);
        }

        static void StopCoroutinesWhere(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && match(c)) StopCoroutine(c);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.waitingFor != null) continue;
                if (Time.frames <= c.waitFrame || Time.now < c.waitUntil - 1e-6) continue;
                Advance(c);
            }
        }

        // ---------------------------------------------------------------- Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            InvokeTimer t = new InvokeTimer();
            t.target = target;
            t.method = method;
            t.at = Time.now + time;
            t.frame = Time.frames;
            invokes.Add(t);
        }

        static void RunInvokes()
        {
            List<InvokeTimer> due = new List<InvokeTimer>();
            foreach (InvokeTimer t in invokes)
            {
                if (Time.now >= t.at - 1e-6 || t.target.destroyed) due.Add(t);
            }
            due.Sort((a, b) => a.at.CompareTo(b.at));
            foreach (InvokeTimer t in due)
            {
                invokes.Remove(t);
                if (t.target.destroyed) continue;
                MethodInfo m = null;
                for (Type type = t.target.GetType(); type != null && m == null; type = type.BaseType)
                {
                    m = type.GetMethod(t.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                if (m == null)
                {
                    Console.WriteLine("Trying to Invoke method: " + t.target.GetType().Name + "." + t.method + " couldn't be called.");
                    continue;
                }
                Call(t.target, m, null);
            }
        }

        // ---------------------------------------------------------------- destruction

        internal static void QueueDestroy(Object obj)
        {
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void FlushDestroyed()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj.destroyed) continue;
                GameObject go = obj as GameObject;
                Component comp = obj as Component;
                if (go != null) DestroyObject(go);
                else if (comp != null) DestroyComponent(comp);
                else obj.destroyed = true;
            }
        }

        static void DestroyObject(GameObject go)
        {
            List<GameObject> objects = new List<GameObject>();
            Walk(go, objects);
            List<Component> comps = ComponentsOf(objects);
            // Destroyed scripts get OnDisable here but never OnDestroy, which Unity sends to each
            // awoken script that is destroyed.
            foreach (Component c in comps) Disable(c);
            if (go.rect.parentT != null) go.rect.parentT.children.Remove(go.rect);
            else roots.Remove(go);
            foreach (GameObject o in objects) o.destroyed = true;
            foreach (Component c in comps) c.destroyed = true;
            Forget(c => c.destroyed);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Transform) return;
            // As with whole objects, no OnDestroy is sent here, although Unity sends it when a
            // single awoken script is destroyed.
            Disable(c);
            c.owner.components.Remove(c);
            c.destroyed = true;
            Forget(x => x.destroyed);
        }

        static void Forget(Predicate<Component> gone)
        {
            StopCoroutinesWhere(co => gone(co.owner));
            invokes.RemoveAll(t => gone(t.target));
        }

        // ---------------------------------------------------------------- reset

        internal static void Reset()
        {
            foreach (GameObject go in AllObjects())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            foreach (Object o in pendingDestroy) o.destroyed = true;
            roots.Clear();
            pendingDestroy.Clear();
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
            invokes.Clear();
            fixedAccumulator = 0;
            loaded = false;
            Time.Clear();
            Input.Clear();
            Physics2D.Clear();
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null) return original.CloneLeaf();
            if (comp != null) go = comp.gameObject;

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CloneTree(go, null, map, pairs);
            Func<object, object> remap = o =>
            {
                Object uo = o as Object;
                Object found;
                if (uo != null && map.TryGetValue(uo, out found)) return found;
                return o;
            };
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                p.Value.CopyFrom(p.Key, remap);
                ApplyDefaults(p.Value);
            }
            copy.name = go.name + "(Clone)";
            if (loaded && copy.activeInHierarchy)
            {
                List<GameObject> objects = new List<GameObject>();
                Walk(copy, objects);
                AwakeAndEnable(ComponentsOf(objects));
            }
            return comp != null ? map[comp] : copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.selfActive = src.selfActive;
            if (parent != null) Link(go.rect, parent);
            map[src] = go;
            map[src.rect] = go.rect;
            pairs.Add(new KeyValuePair<Component, Component>(src.rect, go.rect));
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = Construct(go, c.GetType());
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.rect.children)
            {
                CloneTree(child.gameObject, go.rect, map, pairs);
            }
            return go;
        }

        static readonly object Skip = new object();

        // Engine components (this assembly): every field. Game scripts: their serialised fields.
        internal static void CopyFields(Component source, Component target, Func<object, object> remap)
        {
            Behaviour sb = source as Behaviour;
            if (sb != null) ((Behaviour)target).enabledFlag = sb.enabledFlag;
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                CopyDeclaredFields(t, source, target, remap, t.Assembly == stubs, 0);
            }
        }

        static void CopyDeclaredFields(Type t, object source, object target, Func<object, object> remap, bool engine, int depth)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly && !engine) continue;
                if (!engine && !IsSerialized(f)) continue;
                object v = CopyValue(f.GetValue(source), f.FieldType, remap, engine, depth);
                if (!ReferenceEquals(v, Skip)) f.SetValue(target, v);
            }
        }

        static object CopyValue(object v, Type declared, Func<object, object> remap, bool engine, int depth)
        {
            if (v == null) return null;
            if (v is Object) return remap(v);
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Delegate || depth > 7) return Skip;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), t.GetElementType(), remap, engine, depth + 1);
                    if (ReferenceEquals(e, Skip)) return Skip;
                    copy.SetValue(e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    object e = CopyValue(item, t.GetGenericArguments()[0], remap, engine, depth + 1);
                    if (ReferenceEquals(e, Skip)) return Skip;
                    copy.Add(e);
                }
                return copy;
            }
            if (engine && v is IDictionary)
            {
                IDictionary d = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    object value = CopyValue(e.Value, typeof(object), remap, engine, depth + 1);
                    if (!ReferenceEquals(value, Skip)) d[e.Key] = value;
                }
                return d;
            }
            bool deep = engine ? t.Assembly == stubs || t.IsValueType : IsSerializableType(t);
            if (!deep) return Skip;
            if (t.IsValueType && t.Assembly == stubs && t.Namespace == "UnityEngine") return v;
            object target = t.IsValueType ? Activator.CreateInstance(t) : CreatePlain(t);
            if (target == null) return Skip;
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
            {
                CopyDeclaredFields(bt, v, target, remap, engine, depth + 1);
            }
            return target;
        }

        static object CreatePlain(Type t)
        {
            if (t.IsAbstract) return null;
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0]);
            if (t.IsValueType) return (t.Assembly == stubs && t.Namespace == "UnityEngine") || t.IsDefined(typeof(SerializableAttribute), false);
            return IsPlainSerializable(t);
        }

        static bool IsElementType(Type t)
        {
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
            return IsSerializableType(t);
        }

        static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t)
                && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        // The engine's defaults for a game script's serialised fields that are null.
        static void ApplyDefaults(Component c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                if (t.Assembly == stubs) continue;
                FillDefaults(t, c, 0);
            }
        }

        static void FillDefaults(Type t, object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!IsSerialized(f)) continue;
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (IsPlainSerializable(ft)) v = CreatePlain(ft);
                    if (v == null) continue;
                    f.SetValue(target, v);
                }
                if (IsPlainSerializable(ft))
                {
                    for (Type bt = ft; bt != null && bt != typeof(object); bt = bt.BaseType) FillDefaults(bt, v, depth + 1);
                }
            }
        }
    }
}
