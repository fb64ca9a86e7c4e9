/*
 * Builds endless gameplay. `Create` loads patterns from the XML file through the DAO and queues
 * them. The base class refills the queue forever, and the world never ends.
 */
using UnityEngine;

public class EndlessGameplayBuilder : GameplayBuilder
{
    public override void Create()
    {
        _patternWorker = new PatternWorker();
        EndlessGameplayBuilderDAO gameplayDAO = new EndlessGameplayBuilderDAO();
        gameplayDAO.LoadGameplay(this, file);

        InitPatterns();
    }

    protected override bool IsEndlessGameplay =>
        true;

    public override bool HasWorldEnded =>
        false;
}
