namespace RalneLia.TowerBuildingGame.Decoration
{
    /// <summary>
    /// A prop element with its prop type and the mount point it would sit on.
    /// </summary>
    public class hd<T1, T2, T3>
    {
        public T1 element;
        public T2 propType;
        public T3 mount;

        public hd(T1 element, T2 propType, T3 mount)
        {
            this.element = element;
            this.propType = propType;
            this.mount = mount;
        }
    }
}
