/*
 * Sets a renderer color from the phases of two animators, each shaped by its own curve and
 * optional inversion. The product of the two shaped phases scales the blend from MinColor to
 * MaxColor. The blend is forced to MinColor unless some listed GameObject is active in the
 * hierarchy and its range holds the second animator's raw phase. LateUpdate drives this each
 * active frame, and only when both animators are assigned.
 */
using UnityEngine;
using System.Collections.Generic;


public class ObserveTwoAnimAndSetColorRenderParam : BaseObserver
{

        [SerializeField]
        private ActionAnimatorTriggerMovableSimpleBase FirstSimpleAnimator;

        [SerializeField]
        private ActionAnimatorTriggerMovableSimpleBase SecondSimpleAnimator;

        [SerializeField]
        private Renderer RendererToSet;

        [SerializeField]
        private string ParamName = "_Color";

        private int
            CashedParam;

        [SerializeField]
        private Color
            MinColor = Color.white;
        [SerializeField]
        private Color
            MaxColor = Color.white;

        [SerializeField]
        private bool InvertFirstSourcePhase;

        [SerializeField]
        private bool InvertSecondSourcePhase;

        [SerializeField]
        private bool UseSharedMaterial = true;
        [SerializeField]
        private AnimationCurve FirstModificationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        [SerializeField]
        private AnimationCurve SecondModificationCurve = AnimationCurve.Linear(0, 0, 1, 1);

        /// <summary>
        /// Range [min, max) of the second raw phase in which go, when active in the hierarchy, lets
        /// the color blend.
        /// </summary>
        [System.Serializable]
        public class GOModifikator
        {
                public float min;

                public GameObject go;
                public float max = 1f;
        }

        /// <summary>
        /// An empty list makes the blend factor always 0, so the color stays MinColor.
        /// </summary>
        [SerializeField]
        private List<GOModifikator> GOModificatorsForSecondCurve = new List<GOModifikator>();


        public override void Start()
        {
                base.Start();
                // Property ID looked up once; later ParamName changes are not used.
                CashedParam = Shader.PropertyToID(ParamName);
        }

        private void LateUpdate()
        {
                if (!ObserverActive)
                {
                        return;
                }

                if (FirstSimpleAnimator == null)
                {
                        return;
                }
                if (SecondSimpleAnimator == null)
                {
                        return;
                }
                updateObjectsByPhase(FirstSimpleAnimator.CurrentPhase, SecondSimpleAnimator.CurrentPhase); 
                       
        }




        private void updateObjectsByPhase(float PhaseFirst, float PhaseSecond)
        {

                if (RendererToSet == null)
                {
                        return;
                }

                float phaseFirst = PhaseFirst;

                phaseFirst = FirstModificationCurve.Evaluate(phaseFirst);

                phaseFirst = InvertFirstSourcePhase ? 1 - phaseFirst : phaseFirst;

                float phaseSecond = PhaseSecond;

                phaseSecond = SecondModificationCurve.Evaluate(phaseSecond);

                phaseSecond = InvertSecondSourcePhase ? 1 - phaseSecond : phaseSecond;

                float isActiveGO = 0f;


                // Tests the raw PhaseSecond, not the curve-shaped value, and one matching entry is
                // enough. go is read only after both range tests pass, so any entry whose range
                // matches needs go assigned.
                for (int i = 0; i < GOModificatorsForSecondCurve.Count; i++)
                {
                        if (
                                PhaseSecond >= GOModificatorsForSecondCurve[i].min &&
                                PhaseSecond < GOModificatorsForSecondCurve[i].max &&
                                GOModificatorsForSecondCurve[i].go.activeInHierarchy
                                )
                        {
                                isActiveGO = 1;

                        }

                }


                // Example: shaped phases 0.5 and 0.8 with a matching active entry give a factor of
                // 0.4; either phase at 0 gives MinColor.
                Color LerpColor = Color.Lerp(MinColor, MaxColor, phaseFirst * phaseSecond * isActiveGO);

                if (UseSharedMaterial)
                {

                        // sharedMaterial alters the asset for all renderers using it, while
                        // material edits a copy for this renderer.
                        RendererToSet.sharedMaterial.SetColor(CashedParam, LerpColor);
                }
                else
                {
                        RendererToSet.material.SetColor(CashedParam, LerpColor);
                }
        }









}
