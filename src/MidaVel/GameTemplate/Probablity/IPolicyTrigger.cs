namespace MidaVel.GameTemplate.Probablity
{
    /// <summary>
    /// Interface for objects that have probability to be selected
    /// </summary>
    /// <typeparam name="T">Type of target</typeparam>
    public interface IPolicyTrigger<T>
    {
        /// <summary>
        /// Get the target object of the probability
        /// </summary>
        /// <returns>Target object instance </returns>
        T GetTarget();

        /// <summary>
        /// Get the probability of this object being selected
        /// </summary>
        /// <returns>Probability value in range [0.0f, 1.0f] </returns>
        float GetProbability();

        /// <summary>
        /// Called when object is selected
        /// </summary>
        void OnSelected();
    }
}
