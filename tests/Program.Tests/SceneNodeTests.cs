/*
 * Drives graph logic nodes and scene helper components through a test engine host and checks their
 * effect on scene objects. Most tests build a logic handler with one empty graph, register chains
 * of configured nodes under custom signals with On, fire them with Send, then step time with
 * Host.Frame or Host.RunFor before asserting. Nodes reach their targets through IDs, so objects
 * are given IDs before they are listed. Objects whose components need fields at startup are built
 * inactive, configured, then activated, because Unity runs Awake and OnEnable only on activation.
 * The shader and helper tests use components directly, without a handler.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneNodeTests : EngineTest
{
    // The components manager and a logic handler with one empty graph, as a scene holds them.
    static GraphicalLogicHandler NewHandler()
    {
        // The components manager object is made before the handler, and one frame is stepped
        // before the handler is returned, so every test starts from a scene that has already run a
        // frame.
        new GameObject("Managers", typeof(ComponentsManager));
        GraphicalLogicHandler handler = Handler("Logic", ScriptableObject.CreateInstance<LogicGraph>());
        Host.Frame();
        return handler;
    }

    // The custom signal runs the nodes one after another (each from the previous one's out slot).
    static void On(GraphicalLogicHandler handler, string signal, params BaseGUILogicNode[] chain) { handler.LogicGraphs[0].EventVerifiers.Add(Chain(signal, chain)); }

    /// <summary>
    /// Signals are addressed by the handler's component ID. Nodes in one On chain run in turn. The
    /// motion and material tests register several chains under one signal and expect all of them to
    /// run side by side from a single send.
    /// </summary>
    static void Send(GraphicalLogicHandler handler, string signal) { LogicHandler.SendSignalToLogicHandler(handler.CompID, signal); }

    static T Node<T>(System.Action<T> set) where T : BaseGUILogicNode
    {
        // The node is created as an asset and the caller's action sets its fields before the fixed
        // flag set below is applied. The returned node is ready to pass to On.
        T node = ScriptableObject.CreateInstance<T>();
        set(node);
        // the node leaves powers, stages and input as they are while it runs (no such managers in these scenes)
        node.UpdateGameControlFlags(false, ControlOverGameInitPower.NoChange, false, false, false, false, false, false,
            false, ControlOverGameInitPower.NoChange, false, false, false, false, false, false, false, false);
        return node;
    }

    static ObjectIDListForLogicNode List(params GameObject[] objects)
    {
        // Each object is converted to its ID in the order given, so passing no objects yields an
        // empty list.
        var list = new ObjectIDListForLogicNode();
        foreach (GameObject o in objects) list.List.Add(ID(o));
        return list;
    }

    static GameObjectManipulationLogicNode Manipulate(GameObjectManipulationOperationEnum operation, params GameObject[] objects)
    {
        // Builds a node that carries one operation and the IDs of the listed objects; the hide,
        // show and destroy chains use it.
        return Node<GameObjectManipulationLogicNode>(n => { n.Operation = operation; n.ListOfIDObjects = List(objects); });
    }

    static Material NewMaterial(string name, string property, float value)
    {
        // The shader is left null; the shader driver tests only read and write named properties on
        // the material.
        var material = new Material((Shader)null) { name = name };
        material.SetFloat(property, value);
        return material;
    }

    [Fact]
    public void RefreshNodesShowTheOptimisedRenderersOnlyOnceTheGameStateAllowsIt()
    {
        GraphicalLogicHandler handler = NewHandler();
        var seen = ScriptableObject.CreateInstance<ValueNode>();
        var room = new GameObject("Room");
        // The room is kept inactive while its optimisation component and children are set up, so
        // Unity's startup for the component runs only at SetActive(true), after the ID and
        // VisibleWhen are in place.
        room.SetActive(false);
        var optimisation = room.AddComponent<RendererOptimisationComponent>();
        optimisation.CompID = NewID("Room");
        optimisation.VisibleWhen = seen;
        var wall = new GameObject("Wall", typeof(MeshRenderer));
        wall.transform.SetParent(room.transform);
        // Splatter carries RendOptimisationIgnore. The test expects its renderer to stay enabled
        // while the wall's renderer is switched off.
        var splatter = new GameObject("Splatter", typeof(MeshRenderer), typeof(RendOptimisationIgnore));
        splatter.transform.SetParent(room.transform);
        room.SetActive(true);
        On(handler, "refresh all", Node<RefreshRendererOptimisationsLogicNode>(n => { }));
        // The lambda adds the room's ID to the list the node already holds instead of assigning a
        // new list.
        On(handler, "refresh room", Node<RefreshSpecificRendererOptimisationLogicNode>(n => n.ListOfIDObjects.List.Add(optimisation.CompID)));

        // With seen still at its default value, refreshing all optimisations is expected to hide
        // the wall.
        Send(handler, "refresh all");
        Assert.False(wall.GetComponent<Renderer>().enabled);
        Assert.True(splatter.GetComponent<Renderer>().enabled);

        // Once seen holds 1, refreshing just this room by its ID is expected to show the wall
        // again.
        seen.Value = 1;
        Send(handler, "refresh room");
        Assert.True(wall.GetComponent<Renderer>().enabled);
    }

    // The managers of a game scene with one stage entered: components, input, stages, camera, powers.
    static StageControl EnterStage(string name)
    {
        new GameObject("Components", typeof(ComponentsManager));
        new GameObject("Powers", typeof(PlayerPowersManager));
        // The stage is a SingleObject stage listed in its own parent graph, with new camera,
        // constraint and light data assets attached.
        Stage stage = ScriptableObject.CreateInstance<Stage>();
        stage.StageName = name;
        stage.ParentGraph = ScriptableObject.CreateInstance<StagesGraph>();
        stage.ParentGraph.Stages.Add(stage);
        stage.StageType = StageTypeEnum.SingleObject;
        stage.CameraInfo = ScriptableObject.CreateInstance<CameraInfo>();
        stage.CameraConstraint = ScriptableObject.CreateInstance<CameraDataConstrain>();
        stage.StageLightData = ScriptableObject.CreateInstance<StageLightData>();
        var stageObject = new GameObject(name);
        // StageControl is added while its object is inactive, so its ID, stage and view transform
        // are set before activation runs its startup.
        stageObject.SetActive(false);
        StageControl control = stageObject.AddComponent<StageControl>();
        control.CompID = NewID(name);
        control.ControledStage = stage;
        control.SingleObject = new GameObject(name + " view").transform;
        stageObject.SetActive(true);
        GameManagers(control);
        return control;
    }

    [Fact]
    public void ObjectNodesShowHiddenObjectsReparentRelayerAndDestroy()
    {
        GraphicalLogicHandler handler = NewHandler();
        // The five objects get IDs so nodes can find them. Flower and lid are plain children, used
        // to check whether a layer change reaches children.
        GameObject lamp = Identified("Lamp"), shelf = Identified("Shelf"), vase = Identified("Vase"), box = Identified("Box"), crate = Identified("Crate");
        var flower = new GameObject("Flower");
        flower.transform.SetParent(vase.transform);
        var lid = new GameObject("Lid");
        lid.transform.SetParent(box.transform);

        On(handler, "hide", Manipulate(GameObjectManipulationOperationEnum.Deactivate, lamp));
        On(handler, "show", Manipulate(GameObjectManipulationOperationEnum.Activate, lamp));
        // Runs as one chain, each node after the previous one: reparent the vase, relayer it with
        // its children, relayer the box alone, destroy the crate.
        On(handler, "tidy",
            Node<ParentManipulationLogicNode>(n => { n.ParentID = ID(shelf); n.ChildIDObjects = List(vase); }),
            Node<GameObjectLayerChange>(n => { n.ObjectToChange = ID(vase); n.Layer = 5; n.IncludeChildren = true; }),
            Node<GameObjectLayersChange>(n => { n.ObjectsToChange = List(box); n.Layer = 8; n.IncludeChildren = false; }),
            Manipulate(GameObjectManipulationOperationEnum.Destroy, crate));

        Send(handler, "hide");
        Assert.False(lamp.activeSelf);
        Send(handler, "show");
        Assert.True(lamp.activeSelf);

        Send(handler, "tidy");
        // One frame is stepped before the checks. The crate == null check uses Unity's overloaded
        // equality, which is true once the object is destroyed.
        Host.Frame();
        Assert.Same(shelf.transform, vase.transform.parent);
        Assert.Equal(5, vase.layer);
        Assert.Equal(5, flower.layer);
        Assert.Equal(8, box.layer);
        // Lid stays on the default layer 0 because the box's change excluded children.
        Assert.Equal(0, lid.layer);
        Assert.True(crate == null);
    }

    [Fact]
    public void ComponentNodesPauseResumeAndStopParticlesAndSwitchBodiesCollidersAndScripts()
    {
        GraphicalLogicHandler handler = NewHandler();
        // One object holds every component the chains touch.
        GameObject fountain = Identified("Fountain", typeof(ParticleSystem), typeof(Rigidbody), typeof(BoxCollider), typeof(UpdateMyPosition));
        // Only the asset's name is set, and it matches the UpdateMyPosition component on the
        // fountain. The test expects the any-component nodes to switch that component.
        var script = new TextAsset("") { name = "UpdateMyPosition" };

        On(handler, "freeze",
            Node<ParticleSystemManipulationLogicNode>(n => { n.Operation = ParticleSystemManipulationOperationEnum.Pause; n.ListOfIDObjects = List(fountain); }),
            Node<RigidBodyOptionsLogicNode>(n => { n.ObjectsToChange = List(fountain); n.IsKinematic = true; }),
            Node<ColliderManipulationLogicNode>(n => { n.Operation = ColliderManipulationOperationEnum.Deactivate; n.ListOfIDObjects = List(fountain); }),
            Node<AnyComponentManipulationLogicNode>(n => { n.Operation = AnyComponentManipulationOperationEnum.Deactivate; n.ScriptAsset = script; n.ListOfIDObjects = List(fountain); }));
        // Wake leaves IsKinematic as freeze set it, and the checks after wake cover only
        // particles, collider and script.
        On(handler, "wake",
            Node<ParticleSystemManipulationLogicNode>(n => { n.Operation = ParticleSystemManipulationOperationEnum.Play; n.ListOfIDObjects = List(fountain); }),
            Node<ColliderManipulationLogicNode>(n => { n.Operation = ColliderManipulationOperationEnum.Activate; n.ListOfIDObjects = List(fountain); }),
            Node<AnyComponentManipulationLogicNode>(n => { n.Operation = AnyComponentManipulationOperationEnum.Activate; n.ScriptAsset = script; n.ListOfIDObjects = List(fountain); }));
        On(handler, "stop", Node<ParticleSystemManipulationLogicNode>(n => { n.Operation = ParticleSystemManipulationOperationEnum.Stop; n.ListOfIDObjects = List(fountain); }));

        ParticleSystem particles = fountain.GetComponent<ParticleSystem>();
        Send(handler, "freeze");
        Assert.True(particles.isPaused);
        Assert.True(fountain.GetComponent<Rigidbody>().isKinematic);
        Assert.False(fountain.GetComponent<BoxCollider>().enabled);
        Assert.False(fountain.GetComponent<UpdateMyPosition>().enabled);

        Send(handler, "wake");
        Assert.True(particles.isPlaying);
        Assert.True(fountain.GetComponent<BoxCollider>().enabled);
        Assert.True(fountain.GetComponent<UpdateMyPosition>().enabled);

        // Stop is expected to leave the particles neither playing nor paused, unlike Pause, which
        // left them paused.
        Send(handler, "stop");
        Assert.False(particles.isPlaying);
        Assert.False(particles.isPaused);
    }

    [Fact]
    public void MotionNodesMoveAndTurnObjectsAlongTheirCurvesOverTheirDurations()
    {
        GraphicalLogicHandler handler = NewHandler();
        GameObject cart = Identified("Cart"), stop = Identified("Stop"), wheel = Identified("Wheel"), fan = Identified("Fan");
        // The stop object sets the cart's target position (4, 0, 0) and its target rotation of 90
        // degrees about y.
        stop.transform.position = new Vector3(4f, 0f, 0f);
        stop.transform.rotation = Quaternion.Euler(0f, 90f, 0f);

        // The three motions are separate chains under the same signal, so one send starts them
        // together.
        On(handler, "go",
            Node<GameObjectLinearMoveLogicNode>(n => { n.ObjectToMove = ID(cart); n.MoveToThisObject = ID(stop); n.MovementDuration = 2f; n.IncludeRotation = true; }));
        On(handler, "go",
            Node<GameObjectLinearRotationByVectorLogicNode>(n => { n.ObjectToRotate = ID(wheel); n.RotationEnd = new Vector3(0f, 0f, 90f); n.MovementDuration = 2f; }));
        On(handler, "go",
            Node<GameObjectSimpleRotationLogicNode>(n => { n.ObjectToMove = ID(fan); n.AnglePerSecond = 45f; n.Axis = Vector3.up; n.MovementDuration = 2f; }));

        Send(handler, "go");
        // At 1 s, halfway through each 2 s duration, the cart has covered 2 of its 4 units in x
        // and turned 45 of its 90 degrees toward the stop. The wheel is at 45 of 90 degrees, and
        // the fan, at 45 degrees per second, has turned 45.
        Host.RunFor(1f);
        Assert.Equal(2f, cart.transform.position.x, 1);
        Assert.Equal(45f, Quaternion.Angle(Quaternion.identity, cart.transform.rotation), 0);
        Assert.Equal(45f, wheel.transform.localEulerAngles.z, 0);
        Assert.Equal(45f, fan.transform.eulerAngles.y, 1f);

        // At 2.5 s every duration has ended, so each object is expected at its end value. The fan
        // stops at 2 s × 45 = 90 degrees rather than 112.5.
        Host.RunFor(1.5f);
        Assert.Equal(4f, cart.transform.position.x, 3);
        Assert.Equal(0f, Quaternion.Angle(stop.transform.rotation, cart.transform.rotation), 1);
        Assert.Equal(90f, wheel.transform.localEulerAngles.z, 2);
        Assert.Equal(90f, fan.transform.eulerAngles.y, 1f);
    }

    [Fact]
    public void AnimatorNodesPlayAStateForItsClipThenSetAParameterSlowDownAndStop()
    {
        GraphicalLogicHandler handler = NewHandler();
        // The clip is 2 s long. The test expects the play node to wait that long before the next
        // node in its chain sets Opened.
        AnimationClip open = Host.CreateAnimationClip("Open", 2f);
        var chest = new GameObject("Chest");
        // Chest gets its ID and animator controller while inactive, and both are in place when it
        // is activated.
        chest.SetActive(false);
        chest.AddComponent<IdentifiableComponent>().CompID = NewID("Chest");
        chest.AddComponent<Animator>().runtimeAnimatorController = Host.CreateAnimatorController("Chest", open);
        chest.SetActive(true);
        Animator animator = chest.GetComponent<Animator>();

        On(handler, "open",
            Node<UnityAnimatorPlayStateLogicNode>(n => { n.UnityAnimatorObjectID = ID(chest); n.StateName = "Open"; n.AnimClip = open; }),
            Node<UnityAnimatorBoolParamLogicNode>(n => { n.UnityAnimatorObjectID = ID(chest); n.BoolParamName = "Opened"; n.BoolParamValue = true; }));
        On(handler, "rest",
            Node<UnityAnimatorSetSpeedLogicNode>(n => { n.ObjectToChange = ID(chest); n.EndSpeed = 0.5f; n.MovementDuration = 1f; }),
            Node<UnityAnimatorDeactivateLogicNode>(n => { n.UnityAnimatorObjectID = ID(chest); n.IsEnabled = false; }));

        Send(handler, "open");
        // After 1 s of the 2 s clip the normalised time is 0.5 and Opened is still false. After
        // 2.1 s in all the clip has ended and the bool node has run.
        Host.RunFor(1f);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Assert.Equal(0.5f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
        Assert.False(animator.GetBool("Opened"));
        Host.RunFor(1.1f);
        Assert.True(animator.GetBool("Opened"));

        Send(handler, "rest");
        // Speed eases from the animator's default of 1 to 0.5 over 1 s, so it is about 0.75 at 0.5
        // s. The deactivate node runs only after that second, so the animator stays enabled until
        // then.
        Host.RunFor(0.5f);
        Assert.Equal(0.75f, animator.speed, 0.02f);
        Assert.True(animator.enabled);
        Host.RunFor(0.6f);
        Assert.Equal(0.5f, animator.speed);
        Assert.False(animator.enabled);
    }

    [Fact]
    public void MaterialNodesMoveTheirPropertiesFromStartToFinalValueAlongTheCurve()
    {
        GraphicalLogicHandler handler = NewHandler();
        // Window and lamp share this one material asset, starting at _Glow 1 and black colours.
        var shared = new Material((Shader)null) { name = "Glass" };
        shared.SetFloat("_Glow", 1f);
        shared.SetColor("_Tint", Color.black);
        shared.SetColor("_EmissionColor", Color.black);
        GameObject window = Identified("Window", typeof(MeshRenderer)), lamp = Identified("Lamp", typeof(MeshRenderer));
        Renderer renderer = window.GetComponent<Renderer>();
        renderer.sharedMaterial = shared;
        lamp.GetComponent<Renderer>().sharedMaterial = shared;
        var sky = new Material((Shader)null) { name = "Sky" };
        sky.SetColor("_Horizon", Color.black);

        // The float node leaves UseSharedMaterial unset. The test reads the window through
        // renderer.material and expects the shared asset to keep _Glow at 1.
        On(handler, "dawn",
            Node<RendererFloatParamLogicNode>(n => { n.RendererObject = ID(window); n.FloatParamName = "_Glow"; n.FinalParamValue = 3f; n.ChangeDuration = 2f; }));
        // With UseSharedMaterial set, the lamp's node writes the shared asset itself. The final
        // tint is white scaled by FinalIntensity 0.5.
        On(handler, "dawn",
            Node<RendererColorParamLogicNode>(n => { n.RendererObject = ID(lamp); n.FloatParamName = "_Tint"; n.FinalParamValue = Color.white; n.FinalIntensity = 0.5f; n.UseSharedMaterial = true; n.ChangeDuration = 2f; }));
        On(handler, "dawn",
            Node<MaterialAssetColorParamLogicNode>(n => { n.MaterialAsset = sky; n.ColorParamName = "_Horizon"; n.FinalParamValue = Color.white; n.ChangeDuration = 2f; }));
        On(handler, "dawn",
            Node<RendererEmissiveGIParamLogicNode>(n => { n.RendererObject = ID(window); n.FinalColor = Color.white; n.FinalIntensity = 2f; n.ChangeDuration = 2f; }));

        Send(handler, "dawn");
        // At 1 s, halfway through 2 s: _Glow 1→3 gives 2, _Tint red 0→0.5 gives 0.25, horizon
        // green 0→1 gives 0.5 and emissive blue 0→2 gives 1.
        Host.RunFor(1f);
        Assert.Equal(2f, renderer.material.GetFloat("_Glow"), 1);
        Assert.Equal(1f, shared.GetFloat("_Glow"));
        Assert.Equal(0.25f, shared.GetColor("_Tint").r, 1);
        Assert.Equal(0.5f, sky.GetColor("_Horizon").g, 1);
        Assert.Equal(1f, Host.EmissiveGI(renderer).b, 1);

        // At 2.5 s every change is past its duration and is expected at its exact final value.
        Host.RunFor(1.5f);
        Assert.Equal(3f, renderer.material.GetFloat("_Glow"));
        Assert.Equal(0.5f, shared.GetColor("_Tint").r);
        Assert.Equal(Color.white, sky.GetColor("_Horizon"));
        Assert.Equal(2f, Host.EmissiveGI(renderer).b);
    }

    [Fact]
    public void ShaderTimeDriversCycleTheirTimePropertyOverThePeriod()
    {
        Material wave = NewMaterial("Wave", "_TimeProp", 0f), panel = NewMaterial("Panel", "_Phase", 0f), water = NewMaterial("Water", "_TimeProp", 0f);
        var pond = new GameObject("Pond");
        pond.SetActive(false);
        pond.AddComponent<MeshRenderer>().sharedMaterial = wave;
        // The pond's mesh material cycles with a 2 s period. The label component's SharedMaterials
        // list is filled through SetField before activation.
        pond.AddComponent<SetPeriodicalyTime>().Period = 2f;
        var label = pond.AddComponent<SetPeriodicalyTimeToMaterial>();
        SetField(label, "SharedMaterials", new System.Collections.Generic.List<Material> { water });
        pond.SetActive(true);
        var banner = new GameObject("Banner");
        banner.SetActive(false);
        banner.AddComponent<CanvasRenderer>().SetMaterial(panel, null);
        var bannerTime = banner.AddComponent<SetPeriodicalyTimeCanvasRenderer>();
        bannerTime.TimePropertName = "_Phase";
        bannerTime.Period = 1f;
        banner.SetActive(true);

        // After 1.5 s the pond's time is 1.5 inside its 2 s period. The banner wraps to 1.5 mod 1
        // = 0.5, and water is expected at 0.5 as well.
        Host.RunFor(1.5f);
        Assert.Equal(1.5f, wave.GetFloat("_TimeProp"), 0.05f);
        Assert.Equal(0.5f, panel.GetFloat("_Phase"), 0.05f);
        Assert.Equal(0.5f, water.GetFloat("_TimeProp"), 0.05f);
        // At 2.5 s in all, the pond wraps to 2.5 mod 2 = 0.5.
        Host.RunFor(1f);
        Assert.Equal(0.5f, wave.GetFloat("_TimeProp"), 0.05f);
    }

    [Fact]
    public void PowerDrivenShadersFollowThePowerTheStageAndTheTimeHandle()
    {
        // Enters a stage named Hall with the game managers, which the stage- and power-dependent
        // components here need.
        StageControl hall = EnterStage("Hall");
        var texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
        var lightPoint = new GameObject("Light point");
        lightPoint.SetActive(false);
        // The light point counts only in Hall and only under EchoWaves, and it writes into a 4×4
        // data texture.
        InputForLightAroundPointShader light = lightPoint.AddComponent<InputForLightAroundPointShader>();
        light.dataTexture = texture;
        light.AvailableInStages.Add(hall.ControledStage);
        light.AvailableInPowers.Add(PlayerPowersEnum.EchoWaves);
        lightPoint.transform.position = new Vector3(5f, 0f, -5f);
        lightPoint.SetActive(true);

        Material fluid = NewMaterial("Fluid", "_Intensity", 0f);
        var tank = new GameObject("Tank");
        tank.SetActive(false);
        tank.AddComponent<MeshRenderer>();
        TimeShiftObjectControlerToMaterial toMaterial = tank.AddComponent<TimeShiftObjectControlerToMaterial>();
        // Intensity follows a line from 0 to 2 across the handle range 0 to 1, and colour runs
        // from black to white over the same range.
        toMaterial.IntensityCurve = AnimationCurve.Linear(0f, 0f, 1f, 2f);
        var gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(Color.black, 0f), new GradientColorKey(Color.white, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
        SetField(toMaterial, "ColorGradient", gradient);
        SetField(toMaterial, "SharedMaterials", new System.Collections.Generic.List<Material> { fluid });
        tank.SetActive(true);

        var splatterObject = new GameObject("Splatter");
        splatterObject.SetActive(false);
        splatterObject.AddComponent<MeshRenderer>().sharedMaterial = NewMaterial("Splat", "_EffectIntensity", 0f);
        TimeShiftSplatter splatter = splatterObject.AddComponent<TimeShiftSplatter>();
        // The splatter's effect intensity rises linearly from 0 to 1 over its 1 s duration, and it
        // also holds one child particle system.
        splatter.Duration = 1f;
        splatter.AnimationCurveForIntensity = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        var drops = new GameObject("Drops");
        drops.transform.SetParent(splatterObject.transform);
        splatter.SplatterParticles.Add(drops.AddComponent<ParticleSystem>());
        splatterObject.SetActive(true);
        Renderer splatterRenderer = splatterObject.GetComponent<Renderer>();
        // Two frames pass with no power active, and the splatter renderer is expected to be
        // hidden.
        Host.Frame();
        Host.Frame();
        Assert.False(splatterRenderer.enabled);

        PlayerPowersManager powers = MonoSingleton<PlayerPowersManager>.Instance;
        // Activating EchoWaves is expected to write encoded values into the light's texture and
        // leave the far corner pixel clear.
        powers.ChangePower(PlayerPowersEnum.EchoWaves, false);
        Host.Frame();
        Assert.Equal(HelperFunctions.EncodeFloatRGBA(0.6f), texture.GetPixel(0, 0));
        Assert.Equal(HelperFunctions.EncodeFloatRGBA(0.4f), texture.GetPixel(0, 2));
        Assert.Equal(Color.clear, texture.GetPixel(3, 3));

        powers.ChangePower(PlayerPowersEnum.TimeShiftAnomalyPhase, false);
        // In the anomaly phase the splatter shows, and its intensity follows the 0 to 1 line,
        // reaching 0.5 at 0.5 s. The tank's fluid stays at intensity 0.
        Host.RunFor(0.5f);
        Assert.True(splatterRenderer.enabled);
        Assert.Equal(0.5f, splatterRenderer.material.GetFloat("_EffectIntensity"), 0.05f);
        Assert.Equal(0f, fluid.GetFloat("_Intensity"));

        powers.ChangePower(PlayerPowersEnum.TimeShiftTimeWindowPhase, false);
        // In the time window phase, a handle at 0.25 gives intensity 2 × 0.25 = 0.5, opacity 1 and
        // a gradient red of 0.25.
        powers.CurrentTimeHandlePosition = 0.25f;
        Host.Frame();
        Assert.Equal(0.5f, fluid.GetFloat("_Intensity"), 0.01f);
        Assert.Equal(1f, fluid.GetFloat("_Opacity"));
        Assert.Equal(0.25f, fluid.GetColor("_Color").r, 0.01f);

        // Switching to NoneActivated hides the splatter again and stops its drops.
        powers.ChangePower(PlayerPowersEnum.NoneActivated, false);
        Host.Frame();
        Assert.False(splatterRenderer.enabled);
        Assert.False(drops.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void SceneHelpersShowAndHideAMeshFollowATargetSwitchRenderersAndDeactivateAfterStart()
    {
        var panelMaterial = new Material((Shader)null);
        var flash = new GameObject("Flash");
        flash.SetActive(false);
        // The custom mesh component gets its canvas renderer, mesh and material while its object
        // is inactive.
        CreateCustomMeshInUI customMesh = flash.AddComponent<CreateCustomMeshInUI>();
        customMesh.canvasRederer = flash.GetComponent<CanvasRenderer>();
        customMesh.mesh = new Mesh();
        customMesh.mat = panelMaterial;
        var target = new GameObject("Target");
        var follower = new GameObject("Follower");
        follower.AddComponent<UpdateMyPosition>().FollowingTransform = target.transform;
        // The statue is found by name later. The test expects UIRenderers to switch the renderer
        // of the object named in its rendName text.
        new GameObject("Statue", typeof(MeshRenderer));
        var debugPanel = new GameObject("Debug panel");
        debugPanel.SetActive(false);
        UIRenderers uiRenderers = debugPanel.AddComponent<UIRenderers>();
        uiRenderers.rendName = new GameObject("Name", typeof(Text)).GetComponent<Text>();
        uiRenderers.rendName.text = "Statue";
        debugPanel.SetActive(true);
        // Intro is created active and is expected to be inactive after one frame.
        var intro = new GameObject("Intro", typeof(DeactivateAfterStart));

        customMesh.Show();
        follower.GetComponent<UpdateMyPosition>().REFLNODE_StartFollowing();
        uiRenderers.TurnRendOff();
        Host.Frame();
        Assert.True(flash.activeSelf);
        Assert.Same(panelMaterial, customMesh.canvasRederer.GetMaterial());
        Assert.False(GameObject.Find("Statue").GetComponent<Renderer>().enabled);
        Assert.False(intro.activeSelf);

        // Hide(0.5f) is expected to keep the flash active at 0.3 s and to have deactivated it by
        // 0.6 s.
        customMesh.Hide(0.5f);
        target.transform.position = new Vector3(1f, 2f, 3f);
        Host.RunFor(0.3f);
        Assert.True(flash.activeSelf);
        // While following, the follower takes the target's new position within 0.3 s.
        Assert.Equal(new Vector3(1f, 2f, 3f), follower.transform.position);
        follower.GetComponent<UpdateMyPosition>().REFLNODE_StopFollowing();
        // After following stops, moving the target back to zero leaves the follower at (1, 2, 3).
        target.transform.position = Vector3.zero;
        uiRenderers.TurnRendOn();
        Host.RunFor(0.3f);
        Assert.False(flash.activeSelf);
        Assert.Equal(new Vector3(1f, 2f, 3f), follower.transform.position);
        Assert.True(GameObject.Find("Statue").GetComponent<Renderer>().enabled);
    }
}
