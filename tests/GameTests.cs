/*
 * xUnit tests that play the whole program through Game, one fresh run of Main per test, and check
 * the panel text, the score read from the form and the sprites left in the scene. Each To… helper
 * plays the tasks before the one under test and answers each of them rightly, so a test that
 * reaches a later task starts with one point per task already played. Disposing the Game closes a
 * window that is still open and waits for the program to end.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;
using SGP;
using SGP.XSpace;
using Xunit;

namespace BaltieProject.Tests
{
    public class GameTests
    {
        /// <summary>
        /// The parts of a verdict that follow "Myslím si ": a right answer is either yes to a shape
        /// that fits or no to one that does not.
        /// </summary>
        static readonly string[] Right = { " ano. A je to pravda!", " ne. Správně, nevejde se tam!" };
        static readonly string[] Wrong = { " ano, ale není to pravda.", " ne, ale vejde se tam." };

        /// <summary>
        /// Leaves the score at 1: side 4 gives a sphere that is checked against half the side, 2.
        /// </summary>
        static void ToKrychleDoKoule(Game game)
        {
            game.Start();
            game.KouleDoKrychle(4, right: true);
            game.Next("Následuje cvičení Krychle do koule");
        }

        /// <summary>
        /// Adds the second right answer, so the score is 2 at the triangle task.
        /// </summary>
        static void ToKruhDoTrojúhelníku(Game game)
        {
            ToKrychleDoKoule(game);
            game.KrychleDoKoule(4, right: true);
            game.Next("Pokračujeme cvičením Kruh do trujúhelníku");
        }

        /// <summary>
        /// Side 6 puts the score at 3 before the boxes; the inradius compared is 6·√3/6 = √3.
        /// </summary>
        static void ToKrabice(Game game)
        {
            ToKruhDoTrojúhelníku(game);
            game.KruhDoTrojúhelníku(6, right: true);
            game.Next("Následují Krabice");
        }

        [Fact]
        public void MainOpensTheWindowAndTheIntroLeadsToTheFirstTask()
        {
            using (Game game = new Game())
            {
                // Only this test reads the window's caption, border and size.
                Assert.Equal("Odhaduj!", game.Form.Text);
                Assert.Equal(FormBorderStyle.FixedDialog, game.Form.FormBorderStyle);
                Assert.Equal(new Size(1000, 700), game.Form.Size);
                game.Start();
            }
        }

        [Fact]
        public void KouleDoKrychleJudgesTheSphereAgainstHalfTheSideAndMovesItThere()
        {
            using (Game game = new Game())
            {
                game.Start();
                Assert.Contains(game.KouleDoKrychle(4, right: true), Right);
                // The score counts right answers, so one right answer gives 1.
                Assert.Equal(1, game.Score);
                // Half of side 4 puts the sphere at the cube's centre, (2, 2, 2).
                Assert.Equal(new Vector3(2, 2, 2), game.Last("Sphere").Position);
            }
        }

        [Fact]
        public void KrychleDoKouleJudgesTheCubeAgainstHalfTheSpaceDiagonal()
        {
            using (Game game = new Game())
            {
                ToKrychleDoKoule(game);
                Assert.Contains(game.KrychleDoKoule(3, right: true), Right);
                // The first task's point plus this one; side 3 halves to 1.5 on each axis.
                Assert.Equal(2, game.Score);
                Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), game.Last("Sphere").Position);
            }
        }

        [Fact]
        public void KruhDoTrojúhelníkuJudgesTheCircleAgainstTheInradiusAndMovesItToTheIncentre()
        {
            using (Game game = new Game())
            {
                ToKruhDoTrojúhelníku(game);
                Assert.Contains(game.KruhDoTrojúhelníku(6, right: true), Right);
                Assert.Equal(3, game.Score);
                // For side 6 the incentre lies at x = 3 and y = inradius = √3, so y is compared to
                // five decimal places.
                Vector3 centre = game.Last("Cylinder").Position;
                Assert.Equal(3, centre.X);
                Assert.Equal(Math.Sqrt(3), centre.Y, 5);
            }
        }

        [Fact]
        public void KrabiceEnteredMiddleFirstAreNested()
        {
            using (Game game = new Game())
            {
                ToKrabice(game);
                // Formatting 4.5f in the current culture gives the decimal separator the program
                // reads; Type presses OemPeriod or Oemcomma for it.
                string half = 4.5f.ToString();
                Assert.Equal(" ano. A je to pravda!", game.Krabice(true, half, "4", "4", "5", "5", "5", "3", "3", "3"));
                Assert.Equal(4, game.Score);
                // The test expects the box of that colour to be the first one entered, so its
                // first size is 4.5.
                Assert.Equal(4.5f, game.Form.World.Children.Single(sprite => sprite.Kind == "Box" && sprite.Color == Color.FromArgb(0, 255, 255)).Sizes[0]);
            }
        }

        [Fact]
        public void TheFinaleSendsOffTheFirstNWagonsWithTheCameraOnTheFirstAndAKeyEndsTheProgram()
        {
            using (Game game = new Game())
            {
                ToKrabice(game);
                // The boxes shrink one after another and do nest, so "no" is wrong and the score
                // stays 3.
                game.Krabice(false, "5", "5", "5", "4", "4", "4", "3", "3", "3");
                game.Press(Keys.Space);
                game.WaitForText("Správně jsi odpověděl na 3 otázky, proto odjíždí 3 vagony.");
                XSprite camera = game.Form.Panel.Viewport.Camera;
                Game.WaitFor(() => camera.Parent);
                // A wagon is told apart by its five or more parts. There are four, and only the
                // first three move, one per right answer, at 5 on x.
                XSprite[] wagons = game.Form.World.Children.Where(sprite => sprite.Children.Count >= 5).ToArray();
                Assert.Equal(4, wagons.Length);
                Assert.Same(wagons[0], camera.Parent);
                Vector3 moving = new Vector3(5, 0, 0);
                Assert.Equal(new[] { moving, moving, moving, new Vector3() }, wagons.Select(wagon => wagon.Velocity));
                Assert.All(wagons, wagon => Assert.Equal(new[] { "Box", "Cylinder", "Cylinder", "Cylinder", "Cylinder" }, wagon.Children.Take(5).Select(part => part.Kind)));
                Assert.NotNull(game.Form.Panel.SkyBox);
                Assert.Equal(moving, game.Last("Model").Velocity);
                game.Press(Keys.Space);
                // The last Space ends Main, and Ended also waits for the animation thread.
                Assert.True(game.Ended());
            }
        }

        [Fact]
        public void ClosingTheWindowMidGameEndsTheAnimationQuietly()
        {
            using (Game game = new Game())
            {
                game.Start();
                // Closing on the form's own thread runs OnFormClosing there; the animation then
                // ends at its next wait or change, with no dialog.
                game.Form.BeginInvoke((MethodInvoker)game.Form.Close);
                Assert.True(game.Ended());
            }
        }

        [Fact]
        public void AnotherErrorInTheAnimationIsShownInTheExceptionDialog()
        {
            // A fresh empty folder becomes the current directory, so the first art file is missing
            // and Load throws FileNotFoundException.
            string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            using (Game game = new Game(empty))
            {
                Form dialog = Game.WaitFor(() => Application.OpenForms.OfType<XRtlExceptionDialog>().FirstOrDefault());
                Assert.Equal("FileNotFoundException", dialog.Text);
                // The program ends only once the dialog is closed.
                dialog.BeginInvoke((MethodInvoker)dialog.Close);
                Assert.True(game.Ended());
            }
            // The folder is deleted only after Dispose has waited for the program to end.
            Directory.Delete(empty);
        }

        [Fact]
        public void AnEntryThatIsEmptyNotANumberOrOutOfRangeIsAskedAgain()
        {
            using (Game game = new Game())
            {
                game.Start();
                // Each of these entries is expected to be asked for again, since the cube that
                // follows is built from the later 4.
                foreach (string entry in new[] { "", "X", "2", "6", "3.5" })
                    game.Type(entry);
                game.KouleDoKrychle(4, right: true);
                Assert.Equal(4, game.Last("Box").Sizes[0]);
                game.Next("Následuje cvičení Krychle do koule");
                game.KrychleDoKoule(4, right: true);
                game.Next("Pokračujeme cvičením Kruh do trujúhelníku");
                foreach (string entry in new[] { "", "X", "4", "9" })
                    game.Type(entry);
                game.KruhDoTrojúhelníku(5, right: true);
                // Sizes holds the three corners x, y, z in turn, so index 6 is the third corner's
                // x, which equals the accepted side, 5.
                Assert.Equal(5, game.Last("Triangle").Sizes[6]);
                game.Next("Následují Krabice");
                // The range here is 0<x<10, so empty, X, 0, 10 and -1 are refused before the first
                // box takes 5, 5, 5.
                game.Krabice(true, "", "X", "0", "10", "-1", "5", "5", "5", "4", "4", "4", "3", "3", "3");
                Assert.Equal(new[] { 5f, 5f, 5f }, game.Form.World.Children.Single(sprite => sprite.Kind == "Box" && sprite.Color == Color.FromArgb(0, 255, 255)).Sizes);
            }
        }

        [Fact]
        public void OtherKeysAreIgnoredAndWrongAnswersScoreNothing()
        {
            using (Game game = new Game())
            {
                game.Start();
                game.Type("4");
                game.WaitForText("Stiskni A (ano) nebo N (ne).");
                // None of these is A or N, so after the pause the text must still end at the open
                // answer.
                game.Press(Keys.X, Keys.Enter, Keys.Space);
                Thread.Sleep(300);
                Assert.EndsWith("Myslím si ", game.Text);
                // Side 4 gives a sphere whose right answer is yes only when its radius is at most
                // 2; this answer is the opposite, so it is wrong.
                Assert.Contains(game.Answer("Myslím si ", () => game.Last("Sphere").Sizes[0] > 2), Wrong);
                game.Next("Následuje cvičení Krychle do koule");
                Assert.Contains(game.KrychleDoKoule(4, right: false), Wrong);
                game.Next("Pokračujeme cvičením Kruh do trujúhelníku");
                Assert.Contains(game.KruhDoTrojúhelníku(6, right: false), Wrong);
                game.Next("Následují Krabice");
                Assert.Equal(" ne, ale vejde se tam.", game.Krabice(false, "5", "5", "5", "4", "4", "4", "3", "3", "3"));
                Assert.Equal(0, game.Score);
                game.Press(Keys.Space);
                game.WaitForText("Správně jsi odpověděl na 0 otázky, proto odjíždí 0 vagony.");
            }
        }

        /// <summary>
        /// Equal boxes cannot nest, and a 6 in the middle box is larger than the outer box's 5, so
        /// "no" is the right answer in both rows.
        /// </summary>
        [Theory]
        [InlineData("2", "2", "2", "2", "2", "2", "1", "1", "1")]
        [InlineData("5", "5", "5", "4", "4", "6", "3", "3", "3")]
        public void KrabiceWithEqualVolumeOrOneSideTooLargeAreNotNested(params string[] sizes)
        {
            using (Game game = new Game())
            {
                ToKrabice(game);
                Assert.Equal(" ne. Správně, nevejdou se!", game.Krabice(false, sizes));
            }
        }
    }
}
