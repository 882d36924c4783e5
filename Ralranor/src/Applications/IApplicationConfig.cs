namespace Ralranor.Applications
{
  /// <summary>
  /// Simple config file for ini-file-like files.
  /// </summary>
  public interface IApplicationConfig
  {
    /// <summary>
    /// Stores a key-value-pair in the given module.
    /// </summary>
    /// <param name="module">The module name under which the value is stored.</param>
    /// <param name="name">The name of the key-value-pair.</param>
    /// <param name="value">The value of the key-value-pair.</param>
    void StoreValue(string module, string name, string value);

    /// <summary>
    /// Stores a key-value-pair in the given module.
    /// </summary>
    /// <param name="module">The module name under which the value is stored.</param>
    /// <param name="name">The name of the key-value-pair.</param>
    /// <param name="value">The value of the key-value-pair.</param>
    void StoreValue(string module, string name, uint value);

    /// <summary>
    /// Stores a key-value-pair in the given module.
    /// </summary>
    /// <param name="module">The module name under which the value is stored.</param>
    /// <param name="name">The name of the key-value-pair.</param>
    /// <param name="value">The value of the key-value-pair.</param>
    void StoreValue(string module, string name, int value); 

    /// <summary>
    /// Gets the value with the given name in the given module.
    /// </summary>
    /// <typeparam name="T">The generic conversion type into which the stored data is converted.</typeparam>
    /// <param name="module">The module name in which the value is stored.</param>
    /// <param name="name">The name of the value to get.</param>
    /// <returns>T</returns>
    T GetValue<T>(string module, string name);

    /// <summary>
    /// Gets the value with the given name in the given module.
    /// </summary>
    /// <typeparam name="T">The generic conversion type into which the stored data is converted.</typeparam>
    /// <param name="module">The module name in which the value is stored.</param>
    /// <param name="name">The name of the value to get.</param>
    /// <param name="defaultValue">The default value, which will be returned if the stored value could not be converted.</param>
    /// <returns>T</returns>
    T GetValue<T>(string module, string name, T defaultValue);

    /// <summary>
    /// Loads the application configuration.
    /// </summary>
    void Load();

    /// <summary>
    /// Saves the application configuration.
    /// </summary>
    void Save();
  } 
}
