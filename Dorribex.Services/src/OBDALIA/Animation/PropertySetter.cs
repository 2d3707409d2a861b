namespace OBDALIA.Animation {
    /// <summary>
    /// Wraps a property setter
    /// </summary>
    /// <typeparam name="TTarget">The type of target object containing the property to animate</typeparam>
    /// <typeparam name="TValue">The type of property to animate</typeparam>
    /// <param name="target">The target for the animation action</param>
    /// <param name="value">The property value to set</param>
    public delegate void PropertySetter<TTarget, TValue>(TTarget target, TValue value);
}
