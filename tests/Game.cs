using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SGP.XSpace;

namespace BaltieProject.Tests
{
    /// <summary>
    /// Plays the program as Main runs it: keys go in through the entry that the window's keyboard
    /// uses, and the result is read off the panel and the scene. Every wait is bounded.
    /// </summary>
    sealed class Game : IDisposable
    {
        static readonly TimeSpan Limit = TimeSpan.FromSeconds(20);
        static readonly string[] Verdicts = { "A je to pravda!", "ale není to pravda.", "Správně, nevejde se tam!", "ale vejde se tam.", "Správně, nevejdou se!" };
        readonly Thread main = new Thread(BaltieProjectForm.Main) { IsBackground = true };

        public Game(string folder = null)
        {
            Environment.CurrentDirectory = folder ?? AppDomain.CurrentDomain.BaseDirectory;
            main.SetApartmentState(ApartmentState.STA);
            main.Start();
            Form = WaitFor(() => Application.OpenForms.OfType<BaltieProjectForm>().FirstOrDefault());
        }

        public BaltieProjectForm Form { get; }
        public string Text => Form.Panel.TextArea2D.Text;
        public int Score => (int)typeof(BaltieProjectForm).GetField("PočetVagonů", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

        public static T WaitFor<T>(Func<T> value)
        {
            DateTime end = DateTime.Now + Limit;
            for (; DateTime.Now < end; Thread.Sleep(20))
            {
                try
                {
                    T result = value();
                    if (!Equals(result, default(T)))
                        return result;
                }
                catch (InvalidOperationException)
                {
                    // The scene changed while it was read; read it again.
                }
            }
            throw new TimeoutException("The program did not get there in " + Limit.TotalSeconds + " s.");
        }

        public void WaitForText(string text) => WaitFor(() => Text.Contains(text));

        public XSprite Last(string kind) => Form.World.Children.Last(sprite => sprite.Kind == kind);

        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
                Form.Panel.InputQueue.AddKey(key);
        }

        /// <summary>Types the entry and Enter.</summary>
        public void Type(string entry)
        {
            foreach (char character in entry)
                Press(character == '.' ? Keys.OemPeriod : character == ',' ? Keys.Oemcomma : character == '-' ? Keys.OemMinus : (Keys)char.ToUpper(character));
            Press(Keys.Enter);
        }

        public void Skip(string text)
        {
            WaitForText(text);
            Press(Keys.Space);
        }

        /// <summary>Through the intro to the first task's prompt.</summary>
        public void Start()
        {
            Press(Keys.Space);
            Skip("Právě spuštěný program prověří Váš odhad pomocí čtyř lehkých úkolů.");
            Skip("Připraveni? Jedeme!");
            Skip("Začínáme se cvičením Koule do krychle");
            WaitForText("Zadej délku strany krychle a. 2<a<6");
        }

        /// <summary>Waits for the question, answers A (yes) or N and returns what follows "Myslím si ".</summary>
        public string Answer(string question, Func<bool> yes)
        {
            WaitForText(question);
            Press(yes() ? Keys.A : Keys.N);
            string text = WaitFor(() => Verdicts.Any(Text.Contains) ? Text : null);
            return text.Substring(text.IndexOf("Myslím si ") + "Myslím si ".Length);
        }

        /// <summary>Ends the verdict's wait and the next task's title.</summary>
        public void Next(string title)
        {
            Press(Keys.Space);
            Skip(title);
        }

        public string KouleDoKrychle(int side, bool right)
        {
            Type(side.ToString());
            return Answer("Vejde se koule do krychle?", () => Last("Sphere").Sizes[0] <= side / 2f == right);
        }

        public string KrychleDoKoule(int side, bool right)
        {
            Type(side.ToString());
            return Answer("Vejde se krychle do koule?", () => Last("Sphere").Sizes[0] >= (float)(side * Math.Sqrt(3) / 2) == right);
        }

        /// <summary>
        /// The circle fits when its radius is at most the inradius, a·√3/6; for the sides that the tests
        /// use (5 and 6) this float equals the program's to the bit, so an equal radius is judged alike.
        /// </summary>
        public string KruhDoTrojúhelníku(int side, bool right)
        {
            Type(side.ToString());
            return Answer("Vejde se kruh do trojúhelníku?", () => Last("Cylinder").Sizes[0] <= (float)(side * Math.Sqrt(3) / 6) == right);
        }

        /// <summary>Enters the nine sizes, box by box, and answers whether the boxes nest.</summary>
        public string Krabice(bool yes, params string[] sizes)
        {
            Skip("Na následující příkazy platí 0<x<10");
            foreach (string size in sizes)
                Type(size);
            return Answer("Vejdou se krabice do sebe?", () => yes);
        }

        /// <summary>True when the program has ended, its animation thread too.</summary>
        public bool Ended() => main.Join(Limit) && Task.Run(() => XSpace.JoinAnimationThreads()).Wait(Limit);

        public void Dispose()
        {
            if (main.IsAlive)
                Form.BeginInvoke((MethodInvoker)Form.Close);
            Ended();
        }
    }
}
