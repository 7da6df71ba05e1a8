    /// <summary>
    /// Base for handlers that apply one decoded payload value to game state.
    /// </summary>
    public abstract class BaseFiltration
    {
        public abstract void Execute(object jd);
    }
