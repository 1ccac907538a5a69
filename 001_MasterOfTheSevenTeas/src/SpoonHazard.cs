namespace MasterOfTheSevenTeas
{
    /// <summary>
    /// A spoon that rises out of the tea, floats and bobs for its lifetime, then sinks again; it
    /// runs the tea stalk's cycle with its own model and sounds.
    /// </summary>
    class SpoonHazard : TeaStalk
    {
        public SpoonHazard(Scene sceneIn)
            : base(sceneIn)
        {
        }
    }
}
