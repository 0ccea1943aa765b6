/*
 * Runs a four-round estimation quiz in a 3D Baltie scene and then a closing train animation. Main
 * starts the form, and the Baltie base class calls Animation, which resets every Baltie and runs
 * MainAnimationThread. MainAnimationThread shows an intro, then runs the rounds KouleDoKrychle,
 * KrychleDoKoule, KruhDoTrojúhelníku and Krabice in that fixed order. Each round reads sizes
 * through a range-checking input helper, shows the shapes, waits for A or N through
 * KontrolaKlávesy, and adds one to the shared PočetVagonů counter for a correct answer. At the end
 * VytvořeníVlaku builds four wagons, and the first PočetVagonů of them are given a velocity so
 * they drive off.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.DirectX;

using SGP;
using SGP.XUtility;
using SGP.XSpace;
using SGP.Baltie;

namespace BaltieProject
{
    /// <summary>
    /// Form whose whole run is the scripted animation; all quiz state lives in the instance fields
    /// below and is reset only by creating a new form.
    /// </summary>
    public class BaltieProjectForm : BaltieForm
    {
        #region Attributes

        /// <summary>
        /// Static, so all rounds share one generator; Next(0, 20) yields 0..19, which the rounds
        /// divide by 10f to get an offset of 0.0 to 1.9.
        /// </summary>
        protected static readonly Random RandomGenerator = new Random();

        #endregion

        /// <summary>
        /// Score, from 0 to 4. Each round adds at most one, because the A and N branches exclude
        /// each other and the two tests inside each branch are complementary. It is read at the end
        /// for the result text and to decide how many wagons move.
        /// </summary>
        int PočetVagonů = 0;
        /// <summary>
        /// Assigned only in VytvořeníVlaku, so these stay null until that runs. MainAnimationThread
        /// calls it before touching any wagon, and it uses Vagon1 even when the score is 0.
        /// </summary>
        XSprite Vagon1; //filištín vlaku 1
        XSprite Vagon2; //filištín vlaku 2
        XSprite Vagon3; //filištín vlaku 3
        XSprite Vagon4; //filištín vlaku 4
        /// <summary>
        /// Set only by KontrolaKlávesy, and only ever to A or N. It keeps the previous round's key,
        /// but each round calls KontrolaKlávesy before reading it, so the old value is always
        /// overwritten first.
        /// </summary>
        Keys Klávesa = Keys.None; //Klávesa uloží tu klávesu na kterou se má přejít
        /// <summary>
        /// Copied from the base class's Baltie in InitializeBalties; VytvořeníVlaku uses it to
        /// conjure the model that leads the train.
        /// </summary>
        Baltie baltie0; //Baltík

        #region Methods

        /// <summary>
        /// Visual styles are enabled before the form is created so its controls use them;
        /// Application.Run blocks until Application.Exit is called at the end of Animation.
        /// </summary>
        [DebuggerHidden]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.DoEvents();
            Application.Run(new BaltieProjectForm());
        }

        /// <summary>
        /// Only sets up the window; the quiz itself starts later, when the base class invokes
        /// Animation.
        /// </summary>
        public BaltieProjectForm()
        {
            InitializeInstance();
        }

        /// <summary>
        /// Puts every Baltie in the space at the origin with direction 0, then runs the quiz. With
        /// a debugger attached, exceptions are not caught, so the debugger stops where they are
        /// thrown. Otherwise thread-abort exceptions end the run silently, and any other exception
        /// is shown in a dialog.
        /// </summary>
        [DebuggerHidden]
        protected override void Animation(IXThread thisThread)
        {
            InitializeBalties();

            foreach (Baltie baltie in this.BaltieSpace.Balties)
            {
                baltie.SetPosition(0, 0, 0);
                baltie.Direction = 0;
            }

            if (Debugger.IsAttached)
                MainAnimationThread();
            else
            {
                try
                {
                    MainAnimationThread();
                }
                catch (ThreadAbortException)
                {
                }
                catch (XThreadAbortException)
                {
                }
                catch (Exception e)
                {
                    (new XRtlExceptionDialog()).ShowDialog(e);
                }
            }
            // Reached after a normal finish or a caught exception; it waits for the animation
            // threads and then closes the application, so the program ends either way.
            XSpace.JoinAnimationThreads();
            Application.Exit();
        }

        /// <summary>
        /// Fixed dialog border, no minimise/maximise buttons and a 1000×700 minimum size keep the
        /// window from being resized during the run.
        /// </summary>
        [DebuggerHidden]
        void InitializeInstance()
        {
            this.PrepareBaltieSprite();

            this.Text = "Odhaduj!";
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimumSize = new Size(1000, 700);
        }

        /// <summary>
        /// Must run before MainAnimationThread, because VytvořeníVlaku conjures through baltie0.
        /// </summary>
        [DebuggerHidden]
        void InitializeBalties()
        {
            baltie0 = this.Baltie;
        }

        /// <summary>
        /// Fixed script: intro, four rounds each preceded by a coloured background and a title
        /// screen, then the result and the train. The rounds change PočetVagonů, which the ending
        /// reads, so their order relative to the ending must stay as it is.
        /// </summary>
        void MainAnimationThread()
        {
            // Registers the music under id 1; every later AudioTable[1] call refers to this entry.
            this.BaltieSpace.AudioTable.AddAudio(1, "odhaduj_pisen2.mid", false);
            this.Panel.ViewportController.Enabled = false;
            // The black rectangle has the logo's size and sits 0.01 further along z, directly
            // behind the logo.
            XSprite Logo = this.Panel.Primitives.AddRectangle(0, -15, 30, 76.9f, 57.6f, 30, "odhaduj.bmp");
            XSprite Stínování = this.Panel.Primitives.AddRectangle(0, -15, 30.01f, 76.9f, 57.6f, 30.01f, Color.FromArgb(0, 0, 0), true);
            XSprite TextOdhaduj = this.Panel.Primitives.AddText("Program Odhaduj!", XFontUtility.CreateFont("Microsoft Sans Serif", 36, FontStyle.Bold), Color.FromArgb(87, 145, 70));
            XSprite TextAutor = this.Panel.Primitives.AddText(0, -10, 20, "naprogramoval Petr Novák", XFontUtility.CreateFont("Microsoft Sans Serif", 36, FontStyle.Bold), Color.FromArgb(255, 140, 0));
            this.Panel.ViewportController.AutoRotationSpeedDgr = -15;
            this.Panel.ViewportController.Animate(XViewportMouseControllerState.CreateDgr(new Vector3(30, 20, 10), 100, 44, 5), 1);
            this.Panel.WaitForKey(10);
            // The intro sprites are hidden by scaling them to zero rather than being removed from
            // the scene.
            Logo.SetScale(0);
            Stínování.SetScale(0);
            TextOdhaduj.SetScale(0);
            TextAutor.SetScale(0);
            this.Panel.ViewportController.AutoRotationSpeedDgr = 20;
            // Moves the view to centre (5,3,0) with a second parameter of 40 and pitch 20, keeping
            // the current yaw so the turn continues smoothly from the intro.
            this.Panel.ViewportController.Animate(XViewportMouseControllerState.CreateDgr(new Vector3(5, 3, 0), 40, Panel.ViewportController.State.YawAngle, 20), 1);
            this.Panel.TextArea2D.AddText("Právě spuštěný program prověří Váš odhad pomocí čtyř lehkých úkolů.", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            this.Panel.WaitForKey(5);
            this.Panel.TextArea2D.AddText("Připraveni? Jedeme!", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            this.Panel.WaitForKey(3);
            this.Panel.TextArea2D.Clear();

            // From here on, each round starts with a new background colour and the music being
            // started again.
            this.BaltieSpace.AudioTable[1].Play();
            Panel.BackColor = Color.FromArgb(0, 159, 0);
            this.Panel.TextArea2D.AddText("Začínáme se cvičením Koule do krychle", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            this.Panel.WaitForKey(5);
            this.Panel.TextArea2D.Clear();
            // První příklad - koule do krychle
            KouleDoKrychle();
            // První příklad - konec
            this.Panel.TextArea2D.Clear();
            // Stop is called before Play at the start of each later round.
            this.BaltieSpace.AudioTable[1].Stop();
            this.BaltieSpace.AudioTable[1].Play();
            Panel.BackColor = Color.FromArgb(0, 0, 255);
            this.Panel.TextArea2D.AddText("Následuje cvičení Krychle do koule", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            this.Panel.WaitForKey(5);
            this.Panel.TextArea2D.Clear();
            // Druhý příklad - krychle do koule
            KrychleDoKoule();
            // Druhý příklad - konec
            this.Panel.TextArea2D.Clear();
            this.BaltieSpace.AudioTable[1].Stop();
            this.BaltieSpace.AudioTable[1].Play();

            Panel.BackColor = Color.FromArgb(255, 0, 255);
            this.Panel.TextArea2D.AddText("Pokračujeme cvičením Kruh do trujúhelníku", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            this.Panel.WaitForKey(5);
            this.Panel.TextArea2D.Clear();
            //Třetí příklad
            KruhDoTrojúhelníku();
            //Třetí příklad - konec
            this.Panel.TextArea2D.Clear();
            this.BaltieSpace.AudioTable[1].Stop();
            this.BaltieSpace.AudioTable[1].Play();

            Panel.BackColor = Color.FromArgb(255, 128, 0);
            this.Panel.TextArea2D.AddText("Následují Krabice", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            this.Panel.WaitForKey(5);
            this.Panel.TextArea2D.Clear();
            //Čtvrtý příklad
            Krabice();
            //Čtvrtý příklad - konec
            this.Panel.SkyBox = new XSkyBox(new XBoxTextures(typeof(XSkyBox), "SGPRTL.Images.SkyBox.jpg"));
            // Keeps the current centre, yaw and pitch and changes only the second parameter, to
            // 15. The final argument is 0 here, where the other Animate calls pass 1.
            this.Panel.ViewportController.Animate(XViewportMouseControllerState.CreateDgr(this.Panel.ViewportController.State.Center, 15, this.Panel.ViewportController.State.YawAngle, this.Panel.ViewportController.State.PitchAngle), 0);
            // The count is inserted twice into fixed wording, so the sentence reads the same way
            // for any score from 0 to 4.
            this.Panel.TextArea2D.AddText("Správně jsi odpověděl na " + PočetVagonů + " otázky, " + "proto odjíždí " + PočetVagonů + " vagony.", XFontUtility.CreateFont("Microsoft Sans Serif", 27.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255), 0, 0);
            // Builds all four wagons regardless of the score; the score only decides which ones
            // move.
            VytvořeníVlaku();

            // Nested tests give the first n wagons velocity (5,0,0) for a score of n. For example,
            // with 2, Vagon1 and Vagon2 move while Vagon3 and Vagon4 stay; with 0, none move.
            if (PočetVagonů >= 1)
            {
                Vagon1.SetVelocity(5, 0, 0);
                if (PočetVagonů >= 2)
                {
                    Vagon2.SetVelocity(5, 0, 0);
                    if (PočetVagonů >= 3)
                    {
                        Vagon3.SetVelocity(5, 0, 0);
                        if (PočetVagonů >= 4)
                        {
                            Vagon4.SetVelocity(5, 0, 0);
                        }
                    }
                }
            }
            // The camera is added to Vagon1, so the view goes with the first wagon when it moves.
            Vagon1.Add(this.Panel.Viewport.Camera);
            // Last step of the script. When this wait returns, the method ends, and Animation
            // joins the threads and exits the application.
            this.Panel.WaitForKey(-1, false);
        }

        /// <summary>
        /// Round one: does a sphere fit in a cube of edge a? The fitting limit is the inscribed
        /// radius a/2, and the shown radius is a/2 − 1 plus a random 0.0–1.9.
        /// </summary>
        void KouleDoKrychle()
        {
            this.Panel.TextArea2D.AddText("   Zadej délku strany krychle a. 2<a<6", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float KDKkrychle;
            // Returns an integer from 3 to 5, the only values ZadáváníDélkyStranyKrychle accepts.
            KDKkrychle = ZadáváníDélkyStranyKrychle(); //Délka strany krychle
            float Poloměr;
            Poloměr = KDKkrychle / 2;
            float PoměrPolomeru;
            PoměrPolomeru = RandomGenerator.Next(0, 20) / 10f;
            float PoloměrZáchytu;
            // For a = 4 the shown radius ranges from 1.0 to 2.9. It fits when the draw is at most
            // 1.0, which is 11 of the 20 possible draws; at a draw of exactly 1.0 it equals 2.0
            // and counts as fitting.
            PoloměrZáchytu = Poloměr-1+PoměrPolomeru;
            if (PoloměrZáchytu <= 0)
            {
                PoloměrZáchytu = PoloměrZáchytu * (-1);
            }
            this.Panel.TextArea2D.Clear();
            // The cube is placed at the origin and the sphere away from it at (0,10,−15), so both
            // are visible separately while the user decides; alpha 125 makes them translucent.
            XSprite Odhaz1 = this.Panel.Primitives.AddBox(0, 0, 0, KDKkrychle, KDKkrychle, KDKkrychle, Color.FromArgb(255, 255, 255), true);
            Odhaz1.Material.Alpha = 125;
            XSprite Odhaz2 = this.Panel.Primitives.AddSphere(0, 10, -15, PoloměrZáchytu, Color.FromArgb(255, 0, 0), true);
            Odhaz2.Material.Alpha = 125;
            // Clears keys pressed during the earlier waits so KontrolaKlávesy sees only a key
            // pressed after this prompt.
            this.Panel.InputQueue.ClearInputQueue();
            this.Panel.TextArea2D.AddText("Vejde se koule do krychle? Stiskni A (ano) nebo N (ne).", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255), 0, 0);
            this.Panel.TextArea2D.AddText("Myslím si ", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            // Blocks until A or N is pressed and leaves the key in Klávesa.
            KontrolaKlávesy();

            // The test is PoloměrZáchytu ≤ Poloměr, so equal radii count as fitting for both the A
            // and the N answer.
            if (Klávesa == Keys.A)
            {
                this.Panel.TextArea2D.AddText(" ano", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                if (PoloměrZáchytu > Poloměr)
                {
                    this.Panel.TextArea2D.AddText(", ale není to pravda.", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                }
                if (PoloměrZáchytu <= Poloměr)
                {
                    this.Panel.TextArea2D.AddText(". A je to pravda!", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                    PočetVagonů += 1;
                }
            }
            if (Klávesa == Keys.N)
            {
                this.Panel.TextArea2D.AddText(" ne", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
                if (PoloměrZáchytu > Poloměr)
                {
                    this.Panel.TextArea2D.AddText(". Správně, nevejde se tam!", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                    PočetVagonů += 1;
                }
                if (PoloměrZáchytu <= Poloměr)
                {
                    this.Panel.TextArea2D.AddText(", ale vejde se tam.", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                }
            }
            // After the answer, the sphere is moved to the point half an edge along each axis, so
            // the user can see it against the cube.
            Odhaz2.SetPosition(Poloměr, Poloměr, Poloměr);
            // Hides both shapes afterwards by scaling them to zero, so the next round starts with
            // an empty scene.
            this.Panel.WaitForKey(5,false);
            Odhaz1.SetScale(0);
            Odhaz2.SetScale(0);
        }

        /// <summary>
        /// Round two: does a cube of edge a fit in a sphere? The fitting limit is the circumscribed
        /// radius a√3/2; the cube fits when the shown radius is at least that.
        /// </summary>
        void KrychleDoKoule()
        {
            this.Panel.TextArea2D.AddText("   Zadej délku strany krychle a. 2<a<6", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float KDKkrychle;
            KDKkrychle = ZadáváníDélkyStranyKrychle(); //Délka strany krychle
            float PoloměrOpsanéKoule;
            // For a = 4 this is 4·1.732/2 ≈ 3.46.
            PoloměrOpsanéKoule = Convert.ToSingle((KDKkrychle * Math.Sqrt(3)) / 2); //Zde se koná výpočet poloměru koule opsané krychli
            float PoměrPolomeru;
            PoměrPolomeru = RandomGenerator.Next(0, 20) / 10f;
            float PoloměrZáchytu;
            // The shown radius spans that radius - 1 to that radius + 0.9. For a = 4 that is about 2.46
            // to 4.36.
            PoloměrZáchytu = PoloměrOpsanéKoule - 1 + PoměrPolomeru;
            if (PoloměrZáchytu <= 0)
            {
                PoloměrZáchytu = PoloměrZáchytu * (-1);
            }
            this.Panel.TextArea2D.Clear();
            XSprite Odhaz1 = this.Panel.Primitives.AddBox(0, 0, 0, KDKkrychle, KDKkrychle, KDKkrychle, Color.FromArgb(255, 255, 255), true);
            Odhaz1.Material.Alpha = 125;
            // The sphere is drawn at (10,10,0), apart from the cube, until the answer is given.
            XSprite Odhaz2 = this.Panel.Primitives.AddSphere(10, 10, 0, PoloměrZáchytu, Color.FromArgb(0, 255, 255), true);
            Odhaz2.Material.Alpha = 125;
            
            this.Panel.InputQueue.ClearInputQueue();
            this.Panel.TextArea2D.AddText("Vejde se krychle do koule? Stiskni A (ano) nebo N (ne).", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), 0, 0);
            this.Panel.TextArea2D.AddText("Myslím si ", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            KontrolaKlávesy();
            if (Klávesa == Keys.A)
            {
                this.Panel.TextArea2D.AddText(" ano", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                // The comparison runs the opposite way from round one: a larger shown sphere means
                // yes. A draw above 1.0 makes it larger than the limit and a draw below 1.0 makes
                // it smaller.
                if (PoloměrOpsanéKoule > PoloměrZáchytu)
                {
                    this.Panel.TextArea2D.AddText(", ale není to pravda.", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                }
                if (PoloměrOpsanéKoule <= PoloměrZáchytu)
                {
                    this.Panel.TextArea2D.AddText(". A je to pravda!", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                    PočetVagonů += 1;
                }
            }
            if (Klávesa == Keys.N)
            {
                this.Panel.TextArea2D.AddText(" ne", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
                if (PoloměrOpsanéKoule > PoloměrZáchytu)
                {
                    this.Panel.TextArea2D.AddText(". Správně, nevejde se tam!", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                    PočetVagonů += 1;
                }
                if (PoloměrOpsanéKoule <= PoloměrZáchytu)
                {
                    this.Panel.TextArea2D.AddText(", ale vejde se tam.", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                }
            }
            // Moves the sphere to the point half an edge along each axis after the answer.
            Odhaz2.SetPosition(KDKkrychle / 2, KDKkrychle / 2, KDKkrychle / 2);
            this.Panel.WaitForKey(5, false);
            Odhaz1.SetScale(0);
            Odhaz2.SetScale(0);
        }

        /// <summary>
        /// Round three: does a circle fit in an equilateral triangle of side a? The fitting limit
        /// is the inscribed radius; no sign correction is applied here, unlike the sphere rounds.
        /// </summary>
        void KruhDoTrojúhelníku()
        {
            this.Panel.TextArea2D.AddText("   Zadej délku strany trojúhelníka a. 4<a<9", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float KDTstranaa;
            // Returns an integer from 5 to 8, the only values ZadáváníDélkyStranyTroj accepts.
            KDTstranaa = ZadáváníDélkyStranyTroj();
            this.Panel.TextArea2D.Clear();
            float Výška;
            // Height of an equilateral triangle, a√3/2; for a = 6 it is ≈ 5.196.
            Výška = (KDTstranaa / 2) * Convert.ToSingle(Math.Sqrt(3));
            float PoloměrVepsanéKružnice;
            // Area divided by the semiperimeter, (a·h/2)/(3a/2), which reduces to h/3. For a = 6
            // that is ≈ 1.732, so the shown radius ranges from about 0.73 to 3.63.
            PoloměrVepsanéKružnice = (KDTstranaa * Výška) / 2 / ((3 * KDTstranaa) / 2);
            float Náhoda;
            Náhoda = RandomGenerator.Next(0, 20) / 10f;
            float PoloměrZáchyt;
            PoloměrZáchyt = PoloměrVepsanéKružnice - 1 + Náhoda;
            // Vertices (0,0,0), (a/2,h,0) and (a,0,0), so the triangle lies in the z = 0 plane
            // with its base on the x axis.
            XSprite Trojúhelník = this.Panel.Primitives.AddTriangle(0, 0, 0, KDTstranaa / 2, Výška, 0, KDTstranaa, 0, 0, Color.FromArgb(255, 255, 255), false);
            // The two equal radii and third value of 0 make the cylinder a flat disc; it starts at
            // (0,11,0), above the triangle.
            XSprite Odhaz = this.Panel.Primitives.AddCylinder(0, 11, 0, PoloměrZáchyt, PoloměrZáchyt, 0, 500, Color.FromArgb(255, 255, 255), true);
            Odhaz.SetOrientationDgr(90, 0, 0, true);
            this.Panel.InputQueue.ClearInputQueue();
            this.Panel.TextArea2D.AddText("Vejde se kruh do trojúhelníku? Stiskni A (ano) nebo N (ne)." + Environment.NewLine, XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), 0, 0);
            this.Panel.TextArea2D.AddText("Myslím si ", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            KontrolaKlávesy();
            if (Klávesa == Keys.A)
            {
                this.Panel.TextArea2D.AddText(" ano", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                if (PoloměrZáchyt > PoloměrVepsanéKružnice)
                {
                    this.Panel.TextArea2D.AddText(", ale není to pravda.", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                }
                if (PoloměrZáchyt <= PoloměrVepsanéKružnice)
                {
                    this.Panel.TextArea2D.AddText(". A je to pravda!", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                    PočetVagonů += 1;
                }
            }
            if (Klávesa == Keys.N)
            {
                this.Panel.TextArea2D.AddText(" ne", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
                if (PoloměrZáchyt > PoloměrVepsanéKružnice)
                {
                    this.Panel.TextArea2D.AddText(". Správně, nevejde se tam!", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                    PočetVagonů += 1;
                }
                if (PoloměrZáchyt <= PoloměrVepsanéKružnice)
                {
                    this.Panel.TextArea2D.AddText(", ale vejde se tam.", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                }
            }
            // (a/2, h/3) is the average of the three vertices; in an equilateral triangle that is
            // also the centre of the inscribed circle, so the disc lands where a fitting circle
            // would sit.
            Odhaz.SetPosition(KDTstranaa / 2, Výška / 3, 0);
            this.Panel.WaitForKey(5, false);
            Trojúhelník.SetScale(0);
            Odhaz.SetScale(0);
        }

        /// <summary>
        /// Round four: nine box dimensions are read, each strictly between 0 and 10. Odpovídá
        /// becomes true when the three boxes can be ordered so that each box fits in the one before
        /// it without rotating.
        /// </summary>
        void Krabice()
        {
            this.Panel.TextArea2D.AddText("Na následující příkazy platí 0<x<10", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            this.Panel.WaitForKey(5);
            this.Panel.TextArea2D.Clear();
            this.Panel.TextArea2D.AddText("Šířka krabice 1", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float SirkaK1;
            // Each dimension is read separately through ZadáváníParametrůKrabic, which repeats
            // until the value is in range; the text area is cleared between prompts.
            SirkaK1 = ZadáváníParametrůKrabic();
            this.Panel.TextArea2D.Clear();
            this.Panel.TextArea2D.AddText("Výška krabice 1", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float VyskaK1;
            VyskaK1 = ZadáváníParametrůKrabic();
            this.Panel.TextArea2D.Clear();
            this.Panel.TextArea2D.AddText("Hloubka krabice 1", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float HloubkaK1;
            HloubkaK1 = ZadáváníParametrůKrabic();
            this.Panel.TextArea2D.Clear();
            this.Panel.TextArea2D.AddText("Šířka krabice 2", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float SirkaK2;
            SirkaK2 = ZadáváníParametrůKrabic();
            this.Panel.TextArea2D.Clear();
            this.Panel.TextArea2D.AddText("Výška krabice 2", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float VyskaK2;
            VyskaK2 = ZadáváníParametrůKrabic();
            this.Panel.TextArea2D.Clear();
            this.Panel.TextArea2D.AddText("Hloubka krabice 2", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float HloubkaK2;
            HloubkaK2 = ZadáváníParametrůKrabic();
            this.Panel.TextArea2D.Clear();
            this.Panel.TextArea2D.AddText("Šířka krabice 3", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float SirkaK3;
            SirkaK3 = ZadáváníParametrůKrabic();
            this.Panel.TextArea2D.Clear();
            this.Panel.TextArea2D.AddText("Výška krabice 3", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float VyskaK3;
            VyskaK3 = ZadáváníParametrůKrabic();
            this.Panel.TextArea2D.Clear();
            this.Panel.TextArea2D.AddText("Hloubka krabice 3", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            float HloubkaK3;
            HloubkaK3 = ZadáváníParametrůKrabic();
            this.Panel.TextArea2D.Clear();
            bool Odpovídá = false;
            this.Panel.ViewportController.AutoRotationSpeedDgr = 20;
            this.Panel.ViewportController.Animate(XViewportMouseControllerState.CreateDgr(new Vector3(5, 3, 0), 50, Panel.ViewportController.State.YawAngle, 20), 1);
            // Boxes start 13 units apart on x, more than the largest allowed width of 10, so they
            // cannot overlap before the answer.
            XSprite Odhaz1 = this.Panel.Primitives.AddBox(0, 0, 0, SirkaK1, VyskaK1, HloubkaK1, Color.FromArgb(0, 255, 255), true);
            XSprite Odhaz2 = this.Panel.Primitives.AddBox(13, 0, 0, SirkaK2, VyskaK2, HloubkaK2, Color.FromArgb(255, 0, 255), true);
            XSprite Odhaz3 = this.Panel.Primitives.AddBox(26, 0, 0, SirkaK3, VyskaK3, HloubkaK3, Color.FromArgb(255, 255, 0), true);
            float ObsahK1;
            // Volumes, used to fix the nesting order: the outer box must have strictly larger
            // volume.
            ObsahK1 = SirkaK1 * VyskaK1 * HloubkaK1;
            float ObsahK2;
            ObsahK2 = SirkaK2 * VyskaK2 * HloubkaK2;
            float ObsahK3;
            ObsahK3 = SirkaK3 * VyskaK3 * HloubkaK3;
            // Each of the six blocks tests one order of the three boxes, and together they cover
            // every order. Within a block, the outer box must have strictly greater volume and a
            // width, height and depth each at least those of the inner box. Widths are compared
            // only with widths and so on, with no rotation allowed. For example, 5×5×5, 4×4×4,
            // 3×3×3 passes this first block. If the third box were 3×3×6, its depth 6 would exceed
            // 4, and no block would pass.
            if (ObsahK1 > ObsahK2)
            {
                if (SirkaK1 >= SirkaK2)
                {
                    if (VyskaK1 >= VyskaK2)
                    {
                        if (HloubkaK1 >= HloubkaK2)
                        {
                            if (ObsahK2 > ObsahK3)
                            {
                                if (SirkaK2 >= SirkaK3)
                                {
                                    if (VyskaK2 >= VyskaK3)
                                    {
                                        if (HloubkaK2 >= HloubkaK3)
                                        {
                                            Odpovídá = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Order K2 outside K1 outside K3.
            if (ObsahK2 > ObsahK1)
            {
                if (SirkaK2 >= SirkaK1)
                {
                    if (VyskaK2 >= VyskaK1)
                    {
                        if (HloubkaK2 >= HloubkaK1)
                        {
                            if (ObsahK1 > ObsahK3)
                            {
                                if (SirkaK1 >= SirkaK3)
                                {
                                    if (VyskaK1 >= VyskaK3)
                                    {
                                        if (HloubkaK1 >= HloubkaK3)
                                        {
                                            Odpovídá = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Order K3 outside K1 outside K2.
            if (ObsahK3 > ObsahK1)
            {
                if (SirkaK3 >= SirkaK1)
                {
                    if (VyskaK3 >= VyskaK1)
                    {
                        if (HloubkaK3 >= HloubkaK1)
                        {
                            if (ObsahK1 > ObsahK2)
                            {
                                if (SirkaK1 >= SirkaK2)
                                {
                                    if (VyskaK1 >= VyskaK2)
                                    {
                                        if (HloubkaK1 >= HloubkaK2)
                                        {
                                            Odpovídá = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Order K3 outside K2 outside K1.
            if (ObsahK3 > ObsahK2)
            {
                if (SirkaK3 >= SirkaK2)
                {
                    if (VyskaK3 >= VyskaK2)
                    {
                        if (HloubkaK3 >= HloubkaK2)
                        {
                            if (ObsahK2 > ObsahK1)
                            {
                                if (SirkaK2 >= SirkaK1)
                                {
                                    if (VyskaK2 >= VyskaK1)
                                    {
                                        if (HloubkaK2 >= HloubkaK1)
                                        {
                                            Odpovídá = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Order K2 outside K3 outside K1.
            if (ObsahK2 > ObsahK3)
            {
                if (SirkaK2 >= SirkaK3)
                {
                    if (VyskaK2 >= VyskaK3)
                    {
                        if (HloubkaK2 >= HloubkaK3)
                        {
                            if (ObsahK3 > ObsahK1)
                            {
                                if (SirkaK3 >= SirkaK1)
                                {
                                    if (VyskaK3 >= VyskaK1)
                                    {
                                        if (HloubkaK3 >= HloubkaK1)
                                        {
                                            Odpovídá = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Order K1 outside K3 outside K2. Because every volume test is strict, two boxes with
            // equal volume never count as nested in any order.
            if (ObsahK1 > ObsahK3)
            {
                if (SirkaK1 >= SirkaK3)
                {
                    if (VyskaK1 >= VyskaK3)
                    {
                        if (HloubkaK1 >= HloubkaK3)
                        {
                            if (ObsahK3 > ObsahK2)
                            {
                                if (SirkaK3 >= SirkaK2)
                                {
                                    if (VyskaK3 >= VyskaK2)
                                    {
                                        if (HloubkaK3 >= HloubkaK2)
                                        {
                                            Odpovídá = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            this.Panel.InputQueue.ClearInputQueue();
            this.Panel.TextArea2D.AddText("Vejdou se krabice do sebe? Stiskni A (ano) nebo N (ne)." + Environment.NewLine, XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), 0, 0);
            this.Panel.TextArea2D.AddText("Myslím si ", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
            KontrolaKlávesy();
            if (Klávesa == Keys.A)
            {
                this.Panel.TextArea2D.AddText(" ano", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                if (Odpovídá == true)
                {
                    this.Panel.TextArea2D.AddText(". A je to pravda!", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                    PočetVagonů += 1;
                }
                if (Odpovídá == false)
                {
                    this.Panel.TextArea2D.AddText(", ale není to pravda.", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                }
            }
            if (Klávesa == Keys.N)
            {
                this.Panel.TextArea2D.AddText(" ne", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular));
                if (Odpovídá == false)
                {
                    this.Panel.TextArea2D.AddText(". Správně, nevejdou se!", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                    PočetVagonů += 1;
                }
                if (Odpovídá == true)
                {
                    this.Panel.TextArea2D.AddText(", ale vejde se tam.", XFontUtility.CreateFont("Microsoft Sans Serif", 21.75f, FontStyle.Regular), Color.FromArgb(255, 255, 255));
                }
            }
            // After the answer, all three boxes are moved to the origin and made translucent, so
            // any nesting is visible.
            Odhaz1.SetPosition(0, 0, 0);
            Odhaz2.SetPosition(0, 0, 0);
            Odhaz3.SetPosition(0, 0, 0);
            Odhaz1.Material.Alpha = 75;
            Odhaz2.Material.Alpha = 75;
            Odhaz3.Material.Alpha = 75;
            this.Panel.WaitForKey(5, false);
            this.Panel.TextArea2D.Clear();
            Odhaz1.SetScale(0);
            Odhaz2.SetScale(0);
            Odhaz3.SetScale(0);
        }
        /// <summary>
        /// Builds one wagon from a 3×1×1 body, four wheels and a roof. The roof is 0.2 longer and
        /// wider than the body and offset by −0.1, so it overhangs by 0.1 on each side. Adding the
        /// parts to Vagon1 before positioning, scaling and cloning carries them into each copy.
        /// </summary>
        void VytvořeníVlaku()
        {
            Vagon1 = this.Panel.Primitives.AddBox(0, 0.1f, 0, 3, 1, 1, Color.FromArgb(132, 128, 104), true);
            XSprite Kolo1 = this.Panel.Primitives.AddCylinder(0.5f, 0, 0.1f, 0.1f, 0.1f, 0.1f, 100, Color.FromArgb(102, 102, 102), true);
            Kolo1.SetOrientationDgr(90, 0, 0);
            XSprite Kolo2 = this.Panel.Primitives.AddCylinder(0.5f, 0, 0.9f, 0.1f, 0.1f, 0.1f, 100, Color.FromArgb(102, 102, 102), true);
            Kolo2.SetOrientationDgr(90, 0, 0);
            XSprite Kolo3 = this.Panel.Primitives.AddCylinder(2.5f, 0, 0.1f, 0.1f, 0.1f, 0.1f, 100, Color.FromArgb(102, 102, 102), true);
            Kolo3.SetOrientationDgr(90, 0, 0);
            XSprite Kolo4 = this.Panel.Primitives.AddCylinder(2.5f, 0, 0.9f, 0.1f, 0.1f, 0.1f, 100, Color.FromArgb(102, 102, 102), true);
            Kolo4.SetOrientationDgr(90, 0, 0);
            XSprite Střecha = this.Panel.Primitives.AddBox(-0.1f, 1, -0.1f, 3.2f, 0.1f, 1.2f, Color.FromArgb(140, 46, 0), true);
            Vagon1.Add(Střecha);
            Vagon1.Add(Kolo1);
            Vagon1.Add(Kolo2);
            Vagon1.Add(Kolo3);
            Vagon1.Add(Kolo4);
            // Wagons are placed every 6.6 units along x (1.6, −5, −11.6, −18.2); with the body
            // length of 3 scaled by 2 to 6, this leaves a 0.6 gap between them.
            Vagon1.SetPosition(1.6f, 0.2f, -0.3f);
            Vagon1.SetScale(2, 2, 2.6f);
            Vagon2 = Vagon1.Clone();
            Vagon2.SetPosition(-5, 0.2f, -0.3f);
            Vagon3 = Vagon1.Clone();
            Vagon3.SetPosition(-11.6f, 0.2f, -0.3f);
            Vagon4 = Vagon1.Clone();
            Vagon4.SetPosition(-18.2f, 0.2f, -0.3f);
            // The clones are added to World explicitly.
            World.Add(Vagon2);
            World.Add(Vagon3);
            World.Add(Vagon4);
            // The two rails run 250 units from x = −50, on either side of the wagons in z.
            XSprite Kolej1 = this.Panel.Primitives.AddBox(-50, 0, -0.14f, 250, 0.1f, 0.1f, Color.FromArgb(192, 192, 192), true);
            XSprite Kolej2 = this.Panel.Primitives.AddBox(-50, 0, 2.04f, 250, 0.1f, 0.1f, Color.FromArgb(192, 192, 192), true);
            // Steps of 0.5 are exact in float, so the loop places exactly 501 sleepers, from −50
            // to 200 inclusive.
            for (float f = -50; f <= 200; f += 0.5f)
            {
                XSprite Pražec = this.Panel.Primitives.AddBox(f, -0.1f, -0.1f, 0.1f, 0.1f, 2.18f, Color.FromArgb(205, 133, 63), true);
            }
            XSprite Odhaz = baltie0.Conjure("odhaduj.sgpm", 5, 0, 0);
            Odhaz.SetOrientationDgr(0, -90, 0);
            // Same velocity as a moving wagon, so the conjured model keeps its distance ahead of
            // the train when the wagons move.
            Odhaz.SetVelocity(5, 0, 0);
        }

        /// <summary>
        /// Waits for input and stores only A or N. Any other key makes the method call itself
        /// again, so each unrelated key adds one nested call until A or N arrives.
        /// </summary>
        void KontrolaKlávesy()
        {
            switch (this.Panel.InputQueue.WaitForInput())
            {
                case Keys.A:
                    Klávesa = Keys.A;
                    break;
                case Keys.N:
                    Klávesa = Keys.N;
                    break;
                default:
                    KontrolaKlávesy();
                    break;
            }
        }

        /// <summary>
        /// Starts at 0, which is outside the range, so at least one read happens. Text that
        /// Convert.ToInt32 cannot parse, such as "4.5" or letters, throws, and the empty catch
        /// leaves the value unchanged so the loop asks again. A null string converts to 0 and also
        /// repeats. Only the integers 3, 4 and 5 end the loop, which matches the "2&lt;a&lt;6"
        /// prompt.
        /// </summary>
        float ZadáváníDélkyStranyKrychle()
        {
            float Odpověď = 0;
            while (Odpověď > 5 || Odpověď < 3)
            {
                try
                {
                    Odpověď = Convert.ToInt32(this.Panel.ReadString(0, 0, 12));
                }
                catch { }
            }
            return Odpověď;
        }

        /// <summary>
        /// Same loop as ZadáváníDélkyStranyKrychle, but it ends only on the integers 5 to 8, which
        /// matches the "4&lt;a&lt;9" prompt.
        /// </summary>
        float ZadáváníDélkyStranyTroj()
        {
            float Odpověď = 0;
            while (Odpověď < 5 || Odpověď > 8)
            {
                try
                {
                    Odpověď = Convert.ToInt32(this.Panel.ReadString(0, 0, 12));
                }
                catch { }
            }
            return Odpověď;
        }

        /// <summary>
        /// Accepts decimal values parsed with the current culture's separator; 0 and 10 themselves
        /// are rejected, so the value is strictly between them as the "0&lt;x&lt;10" prompt states.
        /// The input is read at (250,20), not (0,0) as in the other helpers.
        /// </summary>
        float ZadáváníParametrůKrabic()
        {
            float Odpověď = 0;
            while (Odpověď <= 0 || Odpověď >= 10)
            {
                try
                {
                    Odpověď = Convert.ToSingle(this.Panel.ReadString(250, 20, 12));
                }
                catch { }
            }
            return Odpověď;
        }
        #endregion
    }
}
