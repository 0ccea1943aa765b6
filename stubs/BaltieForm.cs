// Stand-in for the engine's form, its Baltie, sound, animation thread and error dialog. The form is
// filled by the panel; showing it starts the animation on a thread of its own. There is no sound
// device: an audio entry keeps its file and whether it plays.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SGP.XSpace;

namespace SGP
{
    /// <summary>What the animation thread is handed.</summary>
    public interface IXThread
    {
    }

    /// <summary>Ends an animation whose window has been closed.</summary>
    public class XThreadAbortException : Exception
    {
    }

    public class XRtlExceptionDialog : Form
    {
        public DialogResult ShowDialog(Exception exception)
        {
            Text = exception.GetType().Name;
            Size = new Size(600, 400);
            Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = exception.ToString() });
            return ShowDialog();
        }
    }
}

namespace SGP.XUtility
{
    public static class XFontUtility
    {
        public static Font CreateFont(string familyName, float emSize, FontStyle style)
        {
            return new Font(familyName, emSize, style);
        }
    }
}

namespace SGP.XSpace
{
    public static class XSpace
    {
        class XThread : IXThread
        {
        }

        static readonly List<Thread> AnimationThreads = new List<Thread>();

        internal static void StartAnimationThread(Action<IXThread> animation)
        {
            Thread thread = new Thread(() => animation(new XThread())) { IsBackground = true, Name = "Animation" };
            thread.SetApartmentState(ApartmentState.STA);
            lock (AnimationThreads)
                AnimationThreads.Add(thread);
            thread.Start();
        }

        static Thread[] OtherAnimationThreads()
        {
            lock (AnimationThreads)
                return AnimationThreads.Where(thread => thread != Thread.CurrentThread).ToArray();
        }

        /// <summary>Waits for the animation threads other than the calling one.</summary>
        public static void JoinAnimationThreads()
        {
            foreach (Thread thread in OtherAnimationThreads())
                thread.Join();
        }

        /// <summary>
        /// Ends the animation threads other than the calling one, when their window closes. A thread
        /// abort passes through the empty catch blocks of an animation, which ends it quietly.
        /// </summary>
        internal static void AbortAnimationThreads()
        {
            foreach (Thread thread in OtherAnimationThreads())
                thread.Abort();
        }

        /// <summary>The engine loads its art by relative names; a missing file fails as it would there.</summary>
        internal static string Load(string file)
        {
            if (!File.Exists(file))
                throw new FileNotFoundException("Could not find file '" + file + "'.", file);
            return file;
        }
    }

    public class XAudio
    {
        internal XAudio(string file, bool loop)
        {
            File = file;
            Loop = loop;
        }

        public string File { get; private set; }
        public bool Loop { get; private set; }
        public bool Playing { get; private set; }

        public void Play()
        {
            Playing = true;
        }

        public void Stop()
        {
            Playing = false;
        }
    }

    public class XAudioTable
    {
        readonly Dictionary<int, XAudio> audios = new Dictionary<int, XAudio>();

        public XAudio this[int id]
        {
            get { return audios[id]; }
        }

        public void AddAudio(int id, string file, bool loop)
        {
            audios[id] = new XAudio(XSpace.Load(file), loop);
        }
    }
}

namespace SGP.Baltie
{
    public class BaltieSpace
    {
        public BaltieSpace()
        {
            AudioTable = new XAudioTable();
            Balties = new List<Baltie>();
        }

        public XAudioTable AudioTable { get; private set; }
        public List<Baltie> Balties { get; private set; }
    }

    /// <summary>The wizard of the scene, who conjures models into the world.</summary>
    public class Baltie : XSprite
    {
        readonly XPrimitives primitives;

        internal Baltie(XPrimitives primitives) : base("Baltie", Color.Empty, null)
        {
            this.primitives = primitives;
        }

        public int Direction { get; set; }

        public XSprite Conjure(string model, float x, float y, float z)
        {
            return primitives.Add(new XSprite("Model", Color.Empty, SGP.XSpace.XSpace.Load(model)), x, y, z);
        }
    }

    public class BaltieForm : Form
    {
        public BaltieForm()
        {
            World = new XSprite("World", Color.Empty, null);
            Panel = new XPanel(World);
            BaltieSpace = new BaltieSpace();
            Controls.Add(Panel);
            KeyPreview = true;
        }

        public XPanel Panel { get; private set; }
        public BaltieSpace BaltieSpace { get; private set; }
        public Baltie Baltie { get; private set; }
        /// <summary>The root of the scene: every sprite made or added is its child.</summary>
        public XSprite World { get; private set; }

        public void PrepareBaltieSprite()
        {
            Baltie = new Baltie(Panel.Primitives);
            World.Add(Baltie);
            BaltieSpace.Balties.Add(Baltie);
        }

        protected virtual void Animation(IXThread thisThread)
        {
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            SGP.XSpace.XSpace.StartAnimationThread(Animation);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            Panel.InputQueue.AddKey(e.KeyCode);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closed from the animation thread (Application.Exit): the form closes on its own thread
            // instead, where its message loop ends with it.
            if (InvokeRequired)
            {
                e.Cancel = true;
                BeginInvoke((MethodInvoker)Close);
                return;
            }
            base.OnFormClosing(e);
            Panel.Close();
            SGP.XSpace.XSpace.AbortAnimationThreads();
        }
    }
}
