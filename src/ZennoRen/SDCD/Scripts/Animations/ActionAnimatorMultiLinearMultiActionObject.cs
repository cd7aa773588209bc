/*
 * Extends the multi-line linear animator so that several action objects share one set of lines,
 * each remembering its own last line and phase. At init, the entry for the incoming action object
 * restores its line and phase, binds that line's observer to the entry's moving object and starts
 * the base animation. A free flag then blocks other starts until finish, or, when storing on stop,
 * until the line's animator reports it stopped. When the base switches lines, the observer binding
 * moves to the new line's observer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class ActionAnimatorMultiLinearMultiActionObject : ActionAnimatorMultiLinear
{

    /// <summary>
    /// When true, Awake subscribes to every line's stop event, and finishing may leave the lock for
    /// that event to release.
    /// </summary>
    [Header( "When to store ?" )]
    public bool storeDataOnAnimatorStop;

    [Header( "MultiActionObject Information" )]
    public bool multiActionObjectActive = true;
    public bool observingActionObject = true;
    public List<MultiLinearObseLineAnim> linearObserverObjects = new List<MultiLinearObseLineAnim>( );
    public List<MutliLinearActionObject> mulLinearObjects = new List<MutliLinearActionObject>( );

    /// <summary>
    /// Entry and observer bound by the current run; they stay set after finish so the stop handler
    /// can still store into them.
    /// </summary>
    MultiLinearObseLineAnim currentLinObsObject;
    MutliLinearActionObject currentMulObject;
    /// <summary>
    /// True when no run is in progress; it gates InitActionAnimation, line switches and finishing.
    /// </summary>
    bool freeToStartAnimation = true;
    public bool FreeToStartAnimation { get { return freeToStartAnimation; } private set { freeToStartAnimation = value; } }

    public event ActionAnimatorTriggerBase.TriggerAnimatorEvent ObjectStoppedMovingEvent;

    public override void Awake( )
    {
        base.Awake( );
        initPhaseInfo( );
        initStartingLines( );
        if ( storeDataOnAnimatorStop )
        {
            for ( int i = 0; i < InGameLines.Count; i++ )
            {
                InGameLines[ i ].linearAnimator.ObjectTroppedMovingEvent += LinearAnimator_ObjectStoppedMovingEvent;
            }
        }

        freeToStartAnimation = true;
    }

    void LinearAnimator_ObjectStoppedMovingEvent( ActionAnimatorTriggerBase animatorLinear )
    {
        // Acts only when no input drives the animator, so a stop during a drag does not release
        // the lock.
        if ( !InInputManagerInfluence )
        {
            if ( multiActionObjectActive && currentMulObject != null )
            {
                // Stores the phase of the line active when the object stopped, which can differ
                // from the value stored at finish if the object kept moving.
                currentMulObject.LastPhase = CurrentLine.linearAnimator.CurrentPhase;
                currentMulObject.LastLine = CurrentLine.uniqueID;
            }
            freeToStartAnimation = true;
            if ( observingActionObject && currentLinObsObject != null )
                currentLinObsObject.observer.ObjectToSet = null;
        }

        if ( ObjectStoppedMovingEvent != null )
            ObjectStoppedMovingEvent( animatorLinear );
    }

    void initPhaseInfo( )
    {
        for ( int i = 0; i < mulLinearObjects.Count; i++ )
        {
            // Each entry starts from its configured phase and starting line, so the first
            // interaction with it resumes there.
            mulLinearObjects[ i ].LastPhase = mulLinearObjects[ i ].initPhase.Phase;
        }
    }

    void initStartingLines( )
    {
        for ( int i = 0; i < mulLinearObjects.Count; i++ )
        {
            mulLinearObjects[ i ].LastLine = mulLinearObjects[ i ].startingLine;
        }
    }

    public override void InitActionAnimation( Vector3 firstPointOnInputPlane, ActionObject from )
    {
        if ( freeToStartAnimation )
        {
            AnimatedActionObject = from;

            if ( multiActionObjectActive )
            {
                // An action object with no entry returns null; nothing starts and the flag stays
                // free.
                currentMulObject = findActionObject( from );
                if ( currentMulObject != null )
                {
                    if ( CurrentLine != null )
                    {
                        // Finishes the line left from the previous run before switching to this
                        // object's stored line.
                        CurrentLine.linearAnimator.FinishingActionAnimation( AnimatedActionObject );
                    }

                    SetCurrentLineByLineID( currentMulObject.LastLine );
                    if ( observingActionObject )
                    {
                        currentLinObsObject = findObserverByLinearAnimator( CurrentLine.linearAnimator );

                        if ( currentLinObsObject != null )
                        {
                            currentLinObsObject.observer.ObjectToSet = currentMulObject.movingObserverObject.transform;
                        }
                    }

                    // The stored phase is restored before the base init, so the base starts from
                    // that position.
                    CurrentLine.linearAnimator.SetCurrentDistanceByPhase( currentMulObject.LastPhase );

                    base.InitActionAnimation( firstPointOnInputPlane, from );
                }
            }
            //if we are using normal multilinear
            else
            {
                base.InitActionAnimation( firstPointOnInputPlane, from );
            }

            // Locks only when an animation actually started.
            if ( !multiActionObjectActive || currentMulObject != null )
                freeToStartAnimation = false;
        }
    }

    protected override void onSetNextAnimator( ActionAnimatorTriggerMovableLinear last, ActionAnimatorTriggerMovableLinear next )
    {
        // Line switches outside a run are ignored, including the base handling.
        if ( !freeToStartAnimation )
        {
            base.onSetNextAnimator( last, next );

            if ( multiActionObjectActive && observingActionObject )
            {

                if ( currentLinObsObject != null )
                    currentLinObsObject.observer.ObjectToSet = null;
                currentLinObsObject = findObserverByLinearAnimator( next );

                if ( currentLinObsObject != null )
                {
                    currentLinObsObject.observer.ObjectToSet = currentMulObject.movingObserverObject.transform;
                }
            }
        }
    }

    public override void FinishingActionAnimation( ActionObject from )
    {
        if ( !freeToStartAnimation )
        {
            AnimatedActionObject = from;

            base.FinishingActionAnimation( from );

            if ( multiActionObjectActive )
            {
                // Finishing saves where this object ended and stops the line's object speed.
                currentMulObject.LastPhase = CurrentLine.linearAnimator.CurrentPhase;
                currentMulObject.LastLine = CurrentLine.uniqueID;
                CurrentLine.linearAnimator.SpeedOfActionObject = 0;

                if ( storeDataOnAnimatorStop )
                {

                    // Still moving: the lock stays until the stop handler releases it.
                    if ( CurrentLine.linearAnimator.ActionObjectMoving )
                    {
                        //free = true when we stop double linear
                        freeToStartAnimation = false;
                    }
                    else
                    {
                        bool wasBiggerAtTheEnd;
                        // Stopped: above the snapping position, wasBiggerAtTheEnd true frees and
                        // false keeps the lock; not above it frees.
                        if ( CurrentLine.linearAnimator.IsAboveSnappingPosition( out wasBiggerAtTheEnd ) )
                        {
                            if ( wasBiggerAtTheEnd )
                            {
                                freeToStartAnimation = true;
                            }
                            else
                                freeToStartAnimation = false;
                        }
                        else
                            freeToStartAnimation = true;
                    }
                }
                else
                {
                    // Without storing on stop, the run ends here and the observer is unbound.
                    freeToStartAnimation = true;
                    if ( observingActionObject && currentLinObsObject != null )
                        currentLinObsObject.observer.ObjectToSet = null;
                }
            }

        }
    }

    /// <summary>
    /// Linear scan using Equals; returns the last matching entry, or null when none matches.
    /// </summary>
    MutliLinearActionObject findActionObject( ActionObject checkedAO )
    {
        MutliLinearActionObject posActionObj = null;

        for ( int i = 0; i < mulLinearObjects.Count; i++ )
        {
            if ( mulLinearObjects[ i ].actionObject.Equals( checkedAO ) )
            {
                posActionObj = mulLinearObjects[ i ];
            }
        }

        return posActionObj;
    }

    /// <summary>
    /// Linear scan that returns the last observer paired with this animator, or null.
    /// </summary>
    MultiLinearObseLineAnim findObserverByLinearAnimator( ActionAnimatorTriggerMovableLinear linAnim )
    {
        MultiLinearObseLineAnim posObsLineAnim = null;

        for ( int i = 0; i < linearObserverObjects.Count; i++ )
        {
            if ( linearObserverObjects[ i ].linearAnimator.Equals( linAnim ) )
            {
                posObsLineAnim = linearObserverObjects[ i ];
            }
        }

        return posObsLineAnim;
    }

    /// <summary>
    /// Pairs a line's animator with the observer that follows it.
    /// </summary>
    [Serializable]
    public class MultiLinearObseLineAnim
    {
        public ActionAnimatorTriggerMovableLinear linearAnimator;
        public ObserveAndSetPositionObjectLinear observer;
    }

    [Serializable]
    public class MutliLinearActionObject
    {
        public ActionObject actionObject;
        public PhaseInfo initPhase;
        public string startingLine;

        [Header( "Observer" )]
        public GameObject movingObserverObject;

        /// <summary>
        /// Runtime-only state; private fields without SerializeField are not saved by Unity.
        /// </summary>
        string lastLine;
        public string LastLine { get { return lastLine; } set { lastLine = value; } }
        float lastPhase;
        public float LastPhase { get { return lastPhase; } set { lastPhase = value; } }

    }
}
