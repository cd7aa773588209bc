/*
 * Runs a sliding-tile puzzle on an 8-by-10 grid of tiles taken from rootTiles: arrow clicks move
 * mainTile one cell at a time, but only onto tiles that are not CLOSED. Each move animates
 * mainTile's position, plays rotate animations on CLOSED neighbours of the target, and lowers the
 * state of the tile being left by one enum value, flipping it when that reaches CLOSED.
 * tileIsMoving blocks new clicks until the step is committed in finishOneStep, which then checks
 * whether the player is boxed in. A win plays an outward square ring of finish animations and
 * calls CheckEndMG; being stuck sends the object's name as a signal instead.
 */
using System.Collections;
using UnityEngine;

public class CH5_ChestMiniGameBase : Base_MG_ActionAnimator
{
    private const string MOVEMENT_TAIL = "chest_tile_move_S";
    private const string ROTATE_TAIL = "chest_tile_rotate_S";
    private const string MAGNETIC_TAIL = "chest_tile_finished_S";
    private const string SPECIAL_TAIL = "chest_tile_yellow_S";
    private const string FINISH_TAIL = "chest_tile_mg_finish_S";

    private const string CLICK_UP = "CLICKED_UP";
    private const string CLICK_DOWN = "CLICKED_DOWN";
    private const string CLICK_RIGHT = "CLICKED_RIGHT";
    private const string CLICK_LEFT = "CLICKED_LEFT";

    [Header("Tiles INFO")]
    public CH5_TileBase startTile;
    public GameObject mainTile;
    public GameObject rootTiles;

    [Header("Arrows")]
    public ActionObject UP_ARROW;
    public ActionObject DOWN_ARROW;
    public ActionObject RIGHT_ARROW;
    public ActionObject LEFT_ARROW;

    [Header("Animations rotation")]
    public AnimationClip animationClip0;
    public AnimationClip animationClip180;

    [Header("Animations finish")]
    public AnimationClip finishAnimation0;
    public AnimationClip finishAnimation180;

    [Header("Material")]
    public Material baseMaterial;
    public Material specialMaterial;

    [Header("Actions")]
    public float MovementDuration = 0.3f;
    public float MovementDurationRotation = 0.3f;

    [SerializeField]
    private AnimationCurve _phaseCurveRotation = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    [SerializeField]
    AnimationCurve _phaseCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    bool tileIsMoving;

    /// <summary>
    /// Indexed [row, column]; the sizes must agree with LIMIT_ROWS, LIMIT_COLUMNS and the
    /// hard-coded bounds in rowLimitError and columnLimitError.
    /// </summary>
    CH5_TileBase[,] tilesState = new CH5_TileBase[8, 10];
    const int LIMIT_COLUMNS = 10;
    const int LIMIT_ROWS = 8;

    CH5_TileBase currentTile;

    int currentRow;
    int currentColumn;

    public override void Awake()
    {
        base.Awake();
        currentTile = startTile;
        initMatrix();
        findCurrentTileAndSetIndexes();
    }

    private void initMatrix()
    {
        // Tiles are placed row by row in the order GetComponentsInChildren returns them, ten per
        // row, so the hierarchy order decides the layout; for example the tile at index 22 lands
        // at row 2, column 2.
        CH5_TileBase[] tiles = rootTiles.GetComponentsInChildren<CH5_TileBase>();

        int i = 0;
        int j = 0;

        for (int contTiles = 0; contTiles < tiles.Length; contTiles++)
        {
            // CLOSED tiles get the 0-degree clips, while OPENED and UNIQUE tiles get the
            // 180-degree ones; the matching finish clip name is stored on the tile for
            // playFinishAnimation.
            Animation tileAnimation = tiles[contTiles].gameObject.AddComponent<Animation>();
            if (tiles[contTiles].tileState == CH5_TileStateEnum.CLOSED)
            {
                tileAnimation.clip = animationClip0;
                tileAnimation.AddClip(finishAnimation0, finishAnimation0.name);
                tiles[contTiles].finishTileAnimation = finishAnimation0.name;
            }
            else if (tiles[contTiles].tileState == CH5_TileStateEnum.OPENED)
            {
                tileAnimation.clip = animationClip180;
                tileAnimation.AddClip(finishAnimation180, finishAnimation180.name);
                tiles[contTiles].finishTileAnimation = finishAnimation180.name;
            }
            else if (tiles[contTiles].tileState == CH5_TileStateEnum.UNIQUE)
            {
                tileAnimation.clip = animationClip180;
                tileAnimation.AddClip(finishAnimation180, finishAnimation180.name);
                tiles[contTiles].finishTileAnimation = finishAnimation180.name;
            }

            // The default clip is also registered under its own name, because
            // CH5_TileBase.playRotateAnimation plays it by name.
            tileAnimation.AddClip(tileAnimation.clip, tileAnimation.clip.name);
            tileAnimation.playAutomatically = false;
            tiles[contTiles].Animation = tileAnimation;

            tilesState[i, j] = tiles[contTiles];
            // The start rotation and state are saved so that REFLNODE_resetMiniGame can restore
            // every tile.
            tilesState[i, j].startLocalRotation = tiles[contTiles].transform.localRotation;
            tilesState[i, j].initState = tiles[contTiles].tileState;

            j++;
            if (j > 9)
            {
                j = 0;
                i++;
            }
        }
    }

    private void findCurrentTileAndSetIndexes()
    {
        for (int i = 0; i < LIMIT_ROWS; i++)
        {
            for (int j = 0; j < LIMIT_COLUMNS; j++)
            {
                // Locates startTile in the grid by scanning for the same object, which gives the
                // row and column used for all later moves.
                if (tilesState[i, j].Equals(currentTile))
                {
                    currentRow = i;
                    currentColumn = j;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Arguments are a column delta and then a row delta. A move is dropped if it would leave the
    /// grid or land on a CLOSED tile.
    /// </summary>
    private void tryGetNewPositionTile(int changePositionColumn, int changePositionRow)
    {
        int newColumnPosition = currentColumn + changePositionColumn;
        int newRowPosition = currentRow + changePositionRow;

        bool canMoveMainTile = true;

        if (rowLimitError(newRowPosition) || columnLimitError(newColumnPosition))
        {
            canMoveMainTile = false;
        }

        if (canMoveMainTile)
        {
            CH5_TileBase tileMove = tilesState[newRowPosition, newColumnPosition];
            if (tileMove.tileState != CH5_TileStateEnum.CLOSED)
            {
                StartCoroutine(moveMainTileToObject(tileMove, newColumnPosition, newRowPosition));
            }
        }
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        AnimatedActionObject = from;
        base.InitActionAnimation(firstPointOnInputPlane, from);
        // Clicks that arrive while a step is still animating are ignored, so two moves cannot run
        // at the same time. UP and DOWN change the row by -1 and +1.
        if (!tileIsMoving)
        {
            if (from.Equals(UP_ARROW))
            {
                SendMinigameCustomSignal(CLICK_UP);
                tryGetNewPositionTile(0, -1);
            }
            else if (from.Equals(DOWN_ARROW))
            {
                SendMinigameCustomSignal(CLICK_DOWN);
                tryGetNewPositionTile(0, 1);
            }
            else if (from.Equals(RIGHT_ARROW))
            {
                SendMinigameCustomSignal(CLICK_RIGHT);
                tryGetNewPositionTile(1, 0);
            }
            else if (from.Equals(LEFT_ARROW))
            {
                SendMinigameCustomSignal(CLICK_LEFT);
                tryGetNewPositionTile(-1, 0);
            }
        }
    }

    private IEnumerator moveMainTileToObject(CH5_TileBase moveTo, int newColumnPosition, int newRowPosition)
    {
        Vector3 mainTileStartPosition = mainTile.transform.position;
        float ElapsedTime = 0;

        // The flag stays set until finishOneStep, which may only run after the optional rotation
        // of the tile being left.
        tileIsMoving = true;
        MonoSingleton<AudioManager>.Instance.PlayAudioSound(MOVEMENT_TAIL);

        while (ElapsedTime < MovementDuration)
        {
            ElapsedTime += Time.deltaTime;

            // For example, with MovementDuration 0.3 and 0.15 s elapsed, rawPhase is 0.5 and the
            // linear curve puts mainTile halfway. The clamp caps the final frame's overshoot at 1,
            // so the tile ends exactly on the target.
            var rawPhase = Mathf.Clamp01(ElapsedTime / MovementDuration);

            mainTile.transform.position = Vector3.Lerp(
                mainTileStartPosition,
                moveTo.transform.position,
                _phaseCurve.Evaluate(rawPhase));

            yield return new WaitForEndOfFrame();
        }

        StartCoroutine(playMagnetEffect(newColumnPosition, newRowPosition));

        // A UNIQUE tile loses its special look as soon as it is entered, although its state is
        // only lowered once it is left.
        if (moveTo.tileState == CH5_TileStateEnum.UNIQUE)
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(SPECIAL_TAIL);
            moveTo.changeMaterial(baseMaterial);
        }

        prepareRotateTile(moveTo, newColumnPosition, newRowPosition);
    }

    /// <summary>
    /// currentTile still refers to the tile being left here, so that tile's state is the one
    /// lowered. The step is committed right away unless the tile has just become CLOSED, in which
    /// case it is flipped first.
    /// </summary>
    private void prepareRotateTile(CH5_TileBase nextTile, int nextColumn, int nextRow)
    {
        currentTile.tileState -= 1;

        if (currentTile.tileState == CH5_TileStateEnum.CLOSED)
        {
            StartCoroutine(rotateCurrentTile(nextTile, nextColumn, nextRow));
        }
        else
        {
            finishOneStep(nextTile, nextColumn, nextRow);
        }
    }

    void finishOneStep(CH5_TileBase nextTile, int nextColumn, int nextRow)
    {
        // Commits the step: position indices and currentTile move to the new tile, and input is
        // unlocked before the finish check.
        currentTile = nextTile;
        currentRow = nextRow;
        currentColumn = nextColumn;
        tileIsMoving = false;

        checkFinish();
    }

    public IEnumerator rotateCurrentTile(CH5_TileBase nextTile, int nextColumn, int nextRow)
    {
        // Turns the tile being left from its current local rotation to 180 degrees around X, timed
        // and shaped like the movement.
        Quaternion mainTileStartRotation = currentTile.transform.localRotation;
        Quaternion mainTileStartEnd = Quaternion.Euler(180, 0, 0);

        float ElapsedTime = 0;

        MonoSingleton<AudioManager>.Instance.PlayAudioSound(ROTATE_TAIL);

        while (ElapsedTime < MovementDurationRotation)
        {
            ElapsedTime += Time.deltaTime;

            var rawPhase = Mathf.Clamp01(ElapsedTime / MovementDurationRotation);

            currentTile.transform.localRotation = Quaternion.Lerp(
                mainTileStartRotation,
                mainTileStartEnd,
                _phaseCurveRotation.Evaluate(rawPhase));

            yield return new WaitForEndOfFrame();
        }

        // Runs only after the rotation completes, because currentTile must still point at the old
        // tile while it turns.
        finishOneStep(nextTile, nextColumn, nextRow);
    }

    private IEnumerator playMagnetEffect(int column, int row)
    {
        // Plays the rotate animation on each of the four orthogonal neighbours of the new cell
        // that is inside the grid and CLOSED.
        checkLimitsAndPlayAnimation(column, row - 1);
        checkLimitsAndPlayAnimation(column, row + 1);
        checkLimitsAndPlayAnimation(column - 1, row);
        checkLimitsAndPlayAnimation(column + 1, row);

        yield return new WaitForSeconds(animationClip180.length);
        yield return new WaitForEndOfFrame();
    }

    private void checkLimitsAndPlayAnimation(int column, int row)
    {
        if (!columnLimitError(column) && !rowLimitError(row) && tilesState[row, column].tileState == CH5_TileStateEnum.CLOSED)
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(MAGNETIC_TAIL);
            tilesState[row, column].playRotateAnimation();
        }
    }

    private bool columnLimitError(int columnPosition)
    {
        return columnPosition < 0 || columnPosition > 9;
    }

    private bool rowLimitError(int rowPosition)
    {
        return rowPosition < 0 || rowPosition > 7;
    }

    /// <summary>
    /// Returns true when a direction is blocked, meaning it lies outside the grid or the
    /// neighbouring tile is CLOSED.
    /// </summary>
    private bool checkLimitsAndClosedState(int column, int row)
    {
        bool isOpened = false;

        if (columnLimitError(column) || rowLimitError(row))
        {
            isOpened = true;
        }
        else if (tilesState[row, column].tileState == CH5_TileStateEnum.CLOSED)
        {
            isOpened = true;
        }

        return isOpened;
    }

    CH5_StateGame checkFinish()
    {
        CH5_StateGame game = CH5_StateGame.NOT_FINISH;
        // The player is boxed in when all four directions are blocked. It counts as a win only if
        // no other tile is left open; otherwise the object's name is sent as a signal.
        if
            (
               checkLimitsAndClosedState(currentColumn, currentRow - 1) &&
               checkLimitsAndClosedState(currentColumn, currentRow + 1) &&
               checkLimitsAndClosedState(currentColumn - 1, currentRow) &&
               checkLimitsAndClosedState(currentColumn + 1, currentRow)
            )
        {
            if (checkBlockedStates())
            {
                game = CH5_StateGame.FINISH;
                StartCoroutine(playFinishAnimation());
            }
            else
            {
                game = CH5_StateGame.NOT_FINISH;
                SendMinigameCustomSignal(gameObject.name);
            }
        }

        return game;
    }

    bool checkBlockedStates()
    {
        bool allBlocked = true;
        for (int i = 0; i < LIMIT_ROWS; i++)
        {
            for (int j = 0; j < LIMIT_COLUMNS; j++)
            {
                // The current tile is excluded because it is usually not CLOSED while the player
                // stands on it.
                if (tilesState[i, j].tileState != CH5_TileStateEnum.CLOSED)
                {
                    if (!tilesState[i, j].Equals(currentTile))
                    {
                        allBlocked = false;
                    }
                }
            }
        }
        return allBlocked;
    }
    /// <summary>
    /// Restores each tile's saved state and rotation, gives UNIQUE tiles specialMaterial again,
    /// moves mainTile back to startTile, and recomputes the current indices.
    /// </summary>
    public void REFLNODE_resetMiniGame()
    {
        currentTile = startTile;
        mainTile.transform.position = currentTile.transform.position;

        for (int i = 0; i < LIMIT_ROWS; i++)
        {
            for (int j = 0; j < LIMIT_COLUMNS; j++)
            {
                tilesState[i, j].tileState = tilesState[i, j].initState;

                if (tilesState[i, j].tileState == CH5_TileStateEnum.UNIQUE)
                {
                    tilesState[i, j].changeMaterial(specialMaterial);
                }
                tilesState[i, j].transform.localRotation = tilesState[i, j].startLocalRotation;

                if (tilesState[i, j].Equals(currentTile))
                {
                    currentRow = i;
                    currentColumn = j;
                }
            }
        }
    }

    public void REFLNODE_resetMiniGameButton()
    {
        SendMinigameCustomSignal(gameObject.name);
    }
    protected override bool IsMGFinished()
    {
        return true;
    }

    enum CH5_SquarePoint
    {
        LEFT_UP, LEFT_DOWN, RIGHT_UP, RIGHT_DOWN
    }

    enum CH5_StateGame
    {
        NOT_FINISH, FINISH, BLOCKED
    }

    private IEnumerator playFinishAnimation()
    {
        int iteration = 0;
        // Picks enough rings to reach the farther horizontal edge. For column 2, 3 < 5 gives 10 -
        // 3 = 7 rings; for column 7, 8 is not below 5 and gives 8 rings.
        if (currentColumn + 1 < LIMIT_COLUMNS / 2)
        {
            iteration = LIMIT_COLUMNS - (currentColumn + 1);
        }
        else
        {
            iteration = currentColumn + 1;
        }

        MonoSingleton<AudioManager>.Instance.PlayAudioSound(FINISH_TAIL);
        for (int i = 0; i < iteration; i++)
        {
            findSquarePointsAndFillSquare(i + 1);
            // Each ring starts 0.04 s before the previous ring's finish clip would end, which
            // makes the rings overlap slightly.
            yield return new WaitForSeconds(finishAnimation180.length - 0.04f);
            yield return new WaitForEndOfFrame();
        }

        CheckEndMG();
    }

    /// <summary>
    /// Draws the square ring at distance range around the current cell. Each call covers one
    /// vertical side and one horizontal side, so every side is visited by two of the four calls.
    /// </summary>
    private void findSquarePointsAndFillSquare(int range)
    {
        findSquarePointAndFill(
            currentColumn - range,
            currentRow - range,
            CH5_SquarePoint.LEFT_UP,
            currentRow + range,
            currentColumn + range);

        findSquarePointAndFill(
            currentColumn + range,
            currentRow - range,
            CH5_SquarePoint.RIGHT_UP,
            currentRow + range,
            currentColumn - range);

        findSquarePointAndFill(
            currentColumn + range,
            currentRow + range,
            CH5_SquarePoint.RIGHT_DOWN,
            currentRow - range,
            currentColumn - range);

        findSquarePointAndFill(
            currentColumn - range,
            currentRow + range,
            CH5_SquarePoint.LEFT_DOWN,
            currentRow - range,
            currentColumn + range);
    }

    private void findSquarePointAndFill(int startColumn, int startRow, CH5_SquarePoint sPoint, int endRow, int endColumn)
    {
        // Every corner value leads to the same call; the direction of each edge comes only from
        // the order of the start and end values.
        if (sPoint == CH5_SquarePoint.LEFT_DOWN)
        {
            fillSquarePoints(startRow, endRow, startColumn, endColumn);
        }
        else if (sPoint == CH5_SquarePoint.LEFT_UP)
        {
            fillSquarePoints(startRow, endRow, startColumn, endColumn);
        }
        else if (sPoint == CH5_SquarePoint.RIGHT_DOWN)
        {
            fillSquarePoints(startRow, endRow, startColumn, endColumn);
        }
        else if (sPoint == CH5_SquarePoint.RIGHT_UP)
        {
            fillSquarePoints(startRow, endRow, startColumn, endColumn);
        }
    }

    private void fillSquarePoints(int startRow, int endRow, int startColumn, int endColumn)
    {
        fillPoints(startRow, endRow, startColumn, true);
        fillPoints(startColumn, endColumn, startRow, false);
    }

    /// <summary>
    /// When rowFill is true, the code walks rows at the fixed column startPosition; otherwise it
    /// walks columns at the fixed row startPosition. Both ends are inclusive, and the walk goes
    /// down when start is greater than end. Cells outside the grid are skipped.
    /// </summary>
    private void fillPoints(int start, int end, int startPosition, bool rowFill)
    {
        if (rowFill)
        {
            if (start > end)
            {
                for (int i = start; i >= end; i--)
                {
                    if (!rowLimitError(i) && !columnLimitError(startPosition))
                    {
                        tilesState[i, startPosition].playFinishAnimation();
                    }
                }
            }
            else
            {
                for (int i = start; i <= end; i++)
                {
                    if (!rowLimitError(i) && !columnLimitError(startPosition))
                    {
                        tilesState[i, startPosition].playFinishAnimation();
                    }
                }
            }
        }
        else
        {
            if (start > end)
            {
                for (int i = start; i >= end; i--)
                {
                    if (!columnLimitError(i) && !rowLimitError(startPosition))
                    {
                        tilesState[startPosition, i].playFinishAnimation();
                    }
                }
            }
            else
            {
                for (int i = start; i <= end; i++)
                {
                    if (!columnLimitError(i) && !rowLimitError(startPosition))
                    {
                        tilesState[startPosition, i].playFinishAnimation();
                    }
                }
            }
        }
    }
}
