/*
 * A balance beam whose two hanging boards move in opposite directions over three gears. Each
 * board's collider sets its side's weight to 1 on enter and 0 on exit, so "heavier" just means
 * only one side is touched. The touched side parents the object and a coroutine lowers that board
 * while raising the other and sliding the horizontal board. moveState blocks a second move until
 * the running one finishes. HoldOn stops motion and restores the rest layout.
 */
using UnityEngine;
using UnityEngine.UI;

    /// <summary>
    /// 平衡梁
    /// </summary>
    public class BalanceBeamItem : SceneItemBase {
        public Transform[] gearGroup;
        //左板
        public GameObject balanceBoardLeft;
        //横板
        public GameObject balanceBoardHorizen;
        //右板
        public GameObject balanceBoardRight;
        /// <summary>
        /// With ropeLength 4, each board moves 4/3 units per second of deltaTime.
        /// </summary>
        private float ropeLength = 4;
        /// <summary>
        /// Rest positions of the two boards; HoldOn writes the same values back.
        /// </summary>
        private Vector3 leftPos = new Vector3(-1.5f, -0.9f, 0);
        private Vector3 rightPos = new Vector3(1.5f, -0.9f, 0);
        private float weightLeft = 0;
        private float weightRight = 0;
        //三个状态 -1 左板下降， 1 右板下降， 0静止
        private int moveState = 0;
        private Vector2 moveSwitch;

        protected override void Init()
        {
            base.Init();
            balanceBoardLeft.GetComponentInChildren<SceneItemCollider>().SetCollisonEnterEvent((GameObject g) =>
            {
                weightLeft = 1;
                CheckAndMove(g);
            });

            balanceBoardLeft.GetComponentInChildren<SceneItemCollider>().SetCollisonExitEvent((GameObject g) =>
            {
                g.transform.SetParent(null);
                weightLeft = 0;
            });

            balanceBoardRight.GetComponentInChildren<SceneItemCollider>().SetCollisonEnterEvent((GameObject g) =>
            {
                weightRight = 1;
                CheckAndMove(g);
            });

            balanceBoardRight.GetComponentInChildren<SceneItemCollider>().SetCollisonExitEvent((GameObject g) =>
            {
                g.transform.SetParent(null);
                weightRight = 0;
            });

        }

        void CheckAndMove(GameObject go)
        {
            if (weightLeft > weightRight  && moveState == 0)
            {
                // A move starts only if the board is near rest, above leftPos.y - 0.2 = -1.1.
                if (balanceBoardLeft.transform.localPosition.y > leftPos.y - 0.2f)
                {
                    // The object is parented to the board so it rides down with it.
                    go.transform.SetParent(balanceBoardLeft.transform);
                    moveState = -1;
                    StartCoroutine(HTimer.InTiming(() =>
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            // Gears turn 360/4 = 90 degrees per second.
                            gearGroup[i].Rotate(Vector3.forward, 360 / 4 * Time.deltaTime);
                        }
                        balanceBoardLeft.transform.Translate(Vector2.down * ropeLength / 3 * Time.deltaTime);
                        balanceBoardHorizen.transform.Translate(Vector2.left * ropeLength / 3 * Time.deltaTime);
                        balanceBoardRight.transform.Translate(Vector2.up * ropeLength / 3 * Time.deltaTime);
                    }, () =>
                    {
                        // Motion continues while the lowering board is above local y -1.905, about
                        // 1.005 units below rest, or roughly 0.75 s at 4/3 units per second.
                        return balanceBoardLeft.transform.localPosition.y > -1.905f;
                    }, () =>
                    {
                        moveState = 0;
                    }));
                }
            }

            if (weightLeft < weightRight  && moveState == 0)
            {

                if (balanceBoardRight.transform.localPosition.y > rightPos.y - 0.2f)
                {
                    go.transform.SetParent(balanceBoardRight.transform);
                    moveState = 1;
                    StartCoroutine(HTimer.InTiming(() =>
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            gearGroup[i].Rotate(Vector3.back, 360 / 4 * Time.deltaTime);
                        }
                        // Negated directions mirror the left case: the left board rises, the
                        // horizontal board slides right and the right board sinks.
                        balanceBoardLeft.transform.Translate(-Vector2.down * ropeLength / 3 * Time.deltaTime);
                        balanceBoardHorizen.transform.Translate(-Vector2.left * ropeLength / 3 * Time.deltaTime);
                        balanceBoardRight.transform.Translate(-Vector2.up * ropeLength / 3 * Time.deltaTime);
                    }, () =>
                    {
                        return balanceBoardRight.transform.localPosition.y > -1.905f;
                    }, () =>
                    {
                        moveState = 0;
                    }));
                }

            }
        }

        public override void HoldOff()
        {
            base.HoldOff();
        }

        public override void HoldOn()
        {
            base.HoldOn();
            StopAllCoroutines();
            moveState = 0;
            //横板随左板回位
            balanceBoardHorizen.transform.Translate(Vector2.left * (balanceBoardLeft.transform.localPosition.y - leftPos.y));

            //左板zuobiao设置
            balanceBoardLeft.transform.localPosition = new Vector3(-1.5f, -0.9f, 0);
            //右板zuobiao设置
            balanceBoardRight.transform.localPosition = new Vector3(1.5f, -0.9f, 0);
        }

        public override void OnCreate()
        {
            base.OnCreate();
        }
    }
