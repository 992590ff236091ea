/*
 * Plays out one round's attack between two players' avatars. playOutMoves splits the attacker's
 * score into up to six hit amounts. Update fires the hits one at a time, each after the attacker's
 * animation delay. Each hit damages the defender and shows a rising damage number. A hit that
 * reports the defender beaten sets game over and plays a record-scratch sound and the KO
 * animation; when that finishes, the attacker celebrates. The constructor also sets a fixed camera
 * view and projection for drawing the ground model.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PuzzleFighter
{
    class World3D
    {
        private const float CameraDefaultArc = MathHelper.Pi / 10;
        private const float CameraDefaultRotation = MathHelper.Pi;
        private const float CameraDefaultDistance = 2.5f;

        private float cameraArc = CameraDefaultArc;
        private float cameraRotation = CameraDefaultRotation;
        private float cameraDistance = CameraDefaultDistance;

        private Model groundModel;
        
        private Matrix world;
        private Matrix view;
        private Matrix projection;

        private bool gameOver;

        private Avatar player1;
        private Avatar player2;

        private Player attacker;
        private Player attacked;

        private string damageDone;
        private Vector2 damageDonePos;
        private int damageDoneTTL;

        private TimeSpan frequencyOfMoves;
        private TimeSpan currentTime;

        private TimeSpan reactionTime;

        /// <summary>
        /// Index of the next damageToDo slot to fire; reaching the array length ends the sequence.
        /// </summary>
        private int currentMove;
        private bool toBeHit;
        private int damageToBeDone;
        /// <summary>
        /// Delay in milliseconds returned by the attacker's attack; the pending hit lands once
        /// reactionTime's millisecond part is no longer below it.
        /// </summary>
        private int timeToWait;

        private SpriteFont font;

        /// <summary>
        /// Damage for each of the six hits. A zero slot stops the sequence at that point.
        /// </summary>
        private int[] damageToDo = new int[6];

        private Random rand;

        private SoundEffect punch;

        private CuBlocks owner;

        private SoundEffect ko;
        private SoundEffect skip;

        public World3D(Player player1In, Player player2In, ContentManager Content, SpriteFont fontIn, CuBlocks ownerIn)
        {
            owner = ownerIn;
            toBeHit = false;

            punch = Content.Load<SoundEffect>("Sounds\\Punch");

            // Successive hits are 1.666 seconds apart.
            frequencyOfMoves = new TimeSpan(0, 0, 0, 1, 666);
            currentTime = new TimeSpan(0, 0, 0);

            reactionTime = new TimeSpan(0, 0, 0);

            currentMove = 0;

            font = fontIn;
            damageDone = "";
            rand = new Random();

            attacker = player1In;
            attacked = player2In;

            player1 = player1In.getAvatar();
            player2 = player2In.getAvatar();

            gameOver = false;

            groundModel = Content.Load<Model>(@"Models\ground");

                projection =
                    Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                        owner.getGraphicsDevice().Viewport.AspectRatio,
                        0.01f, 200.0f);

                world = Matrix.Identity;

                // The camera starts 2.5 units up and 2.5 back, is tilted pi/10 about X, and is
                // turned half a turn about Y. It looks at a point 1.2 above the world origin.
                Vector3 cameraPosition = new Vector3(0, cameraDistance, cameraDistance);
                cameraPosition =
                    Vector3.Transform(cameraPosition, Matrix.CreateRotationX(cameraArc));
                cameraPosition =
                    Vector3.Transform(cameraPosition, Matrix.CreateRotationY(cameraRotation));
                cameraPosition += world.Translation;

                view = Matrix.CreateLookAt(cameraPosition,
                                           world.Translation + new Vector3(0, 1.2f, 0),
                                           Vector3.Up);

            ko = Content.Load<SoundEffect>("Voice\\ko");
            skip = Content.Load<SoundEffect>("Sounds\\recordScratch");
        }

        public void playOutMoves(Player attackerIn, Player attackedIn)
        {
            currentTime = new TimeSpan(0, 0, 0);

            attacker = attackerIn;
            attacked = attackedIn;
            damageToDo = new int[6];
            
            currentMove = 0;

            int damageLeft = attacker.getScore();
            int count = 0;

            // Deals the score out round-robin over six slots. For example, 8 gives 2,2,1,1,1,1 and
            // 4 gives 1,1,1,1,0,0. A score of 0 leaves every slot at zero, but the first move
            // below still starts.
            while(damageLeft != 0){
                damageToDo[count]++;
                count++;
                damageLeft--;

                if(count == damageToDo.Length)
                    count = 0;
            }

            // The first hit is queued at once; later hits wait for frequencyOfMoves in Update.
            doMove(damageToDo[currentMove]);

            currentMove++;
        }

        private void doMove(int damage)
        {
            timeToWait = attacker.attacking();

            damageToBeDone = damage;
            toBeHit = true;
        }

        public bool getGameOver()
        {
            return gameOver;
        }

        private void displayDamage(SpriteBatch spriteBatch)
        {
            // The damage number shows for damageDoneTTL Draw calls and rises one pixel per call.
            if (damageDoneTTL != 0)
            {
                spriteBatch.DrawString(font, damageDone, damageDonePos, Color.Red, 0, new Vector2(0), 1f, SpriteEffects.None, 0.45f);
                damageDoneTTL--;
                damageDonePos.Y -= 1;
            }
        }

        public bool getCompleted()
        {
            if (player1.getCompleted() && player2.getCompleted())
                return true;
            return false;
        }

        public void Update(GameTime gameTime)
        {
            currentTime += gameTime.ElapsedGameTime;

            // While a hit is pending, time builds up until the attack delay has passed; the hit
            // then lands on a later frame.
            if (toBeHit && reactionTime.Milliseconds < timeToWait)
            {
                reactionTime += gameTime.ElapsedGameTime;
            }
            else if (toBeHit)
            {
                punch.Play(0.5f, (float)rand.NextDouble(), 0);
                    // isAttacked applies the damage, and its return value decides game over.
                    gameOver = attacked.isAttacked(damageToBeDone);

                damageDone = damageToBeDone.ToString();
                int length = (int)font.MeasureString(damageDone).X;

                // The damage text is centred horizontally at mid-screen and lasts 90 draws.
                damageDonePos = new Vector2(CuBlocks.BackBufferWidth / 2 - length / 2, CuBlocks.BackBufferHeight / 2);
                damageDoneTTL = 90;

                if(gameOver)
                {
                    skip.Play(0.4f, 0, 0);
                    attacked.getAvatar().getKO();
                }

                // The delay counter is cleared so the next queued hit measures its own wait.
                reactionTime = new TimeSpan(0);

                toBeHit = false;
                
            }

            // The next hit needs 1.666 seconds since the last one, slots left, a nonzero slot, and
            // a defender with life above zero. A zero slot ends the sequence early.
            if (currentTime >= frequencyOfMoves && currentMove != damageToDo.Length && damageToDo[currentMove] != 0 && attacked.getLife() > 0)
            {
                currentTime = new TimeSpan(0, 0, 0);

                doMove(damageToDo[currentMove]);

                currentMove++;
            }

            player1.Update(gameTime);
            player2.Update(gameTime);

            // When the defender's avatar reports completed, the KO voice plays and the attacker
            // celebrates; the animation-type check keeps this to one trigger.
            if (attacked.getAvatar().getCompleted() && attacker.getAvatar().getAnimationType() != Avatar.AnimationType.celebrate)
            {
                ko.Play(1f, -0.35f, 0);
                attacker.getAvatar().celebrate();
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            player1.Draw(spriteBatch);
            player2.Draw(spriteBatch);
            displayDamage(spriteBatch);
        }

        private void DrawGround()
        {
            foreach (ModelMesh mesh in groundModel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();

                    // Every mesh effect draws the ground at one-tenth scale, using the fixed
                    // camera matrices.
                    effect.World = Matrix.CreateScale(0.1f);
                    effect.View = view;
                    effect.Projection = projection;
                }
                mesh.Draw();
            }
        }
    }
}
