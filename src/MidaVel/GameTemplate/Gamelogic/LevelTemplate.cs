/*
 * Empty abstract base that concrete levels derive from for GameModel.
 */
namespace MidaVel.GameTemplate.Gamelogic {

    public abstract class LevelTemplate {

        protected LevelTemplate() { }

    }

}
