/*
 * Answers licensing questions about modules, submodules and features that are named by enum
 * values. Each public query maps the enum to a description from the configuration that the
 * constructor hands to its action. It then walks from feature to submodule to module through
 * SubModuleValue and ModuleValue, and searches the license's Modules tree by the descriptions'
 * names. Every query first checks the license-wide restrictions through IsSatisfied, which tests a
 * validity window against the context's time provider and a list of machine ids. Feature entries
 * are checked the same way, while module and submodule entries have no checks of their own here.
 */
namespace Ralranor.Licensing.DataRetrieval
{
	#region

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Reflection;
	using Infrastructure;
	using Licensing.Attributes;
	using Module = Ralranor.Licensing.Module;

	#endregion

	public class Provider
	{
		/// <summary>
		/// Supplies the current time and the machine id that IsSatisfied compares restrictions
		/// against.
		/// </summary>
		private readonly Context _Context;
		private readonly License _License;
		/// <summary>
		/// Built in the constructor and read by every lookup; its three description maps are
		/// indexed by enum value.
		/// </summary>
		private readonly Configuration _Configuration;

		public Provider(License license, Context context, A<Configuration> action)
		{
			_Context = context;
			_License = license;

			// The configuration is created before action runs, so whatever the action sets on it
			// is what all later lookups read.
			_Configuration = new Configuration();

			action.Invoke(_Configuration);
		}

		public bool HasModule(Enum module)
		{
			Ensure.ArgumentNotNull(module, "module");

			// The license is matched by the description's Name, not by the enum member's own name.
			var moduleDescription = _Configuration.ModuleDescriptions[module];
			return HasModule(moduleDescription.Name);
		}

		public bool HasSubModule(Enum subModule)
		{
			Ensure.ArgumentNotNull(subModule, "subModule");

			var subModuleDescription = _Configuration.SubModuleDescriptions[subModule];
			// A submodule's parent is found through its ModuleValue, so the configuration must
			// hold a module description under that value.
			var moduleDescription = _Configuration.ModuleDescriptions[subModuleDescription.ModuleValue];
			return HasSubModule(moduleDescription.Name, subModuleDescription.Name);
		}

		public bool HasFeature(Enum feature)
		{
			Ensure.ArgumentNotNull(feature, "feature");

			var featureDescription = _Configuration.FeatureDescriptions[feature];
			// The chain runs feature to SubModuleValue to ModuleValue; all three names must then
			// match nested entries in the license.
			var subModuleDescription = _Configuration.SubModuleDescriptions[featureDescription.SubModuleValue];
			var moduleDescription = _Configuration.ModuleDescriptions[subModuleDescription.ModuleValue];
			return HasFeature(moduleDescription.Name, subModuleDescription.Name, featureDescription.Name);
		}

		public IEnumerable<Enum> GetApprovedModules()
		{
			// The method is an iterator, so this check runs only when enumeration starts; failing
			// restrictions or an empty module list yield nothing.
			if (IsSatisfied(_License.Restrictions) &&
			    _License.Modules != null && _License.Modules.Length > 0)
			{
				// Results follow the order of the configuration's descriptions, and a module is
				// yielded only when the license names it.
				foreach (var moduleDescription in _Configuration.ModuleDescriptions.Values)
				{
					if (_License.Modules.Contains(m => m.Name == moduleDescription.Name))
					{
						yield return (Enum)moduleDescription.Value;
					}
				}
			}
		}

		public IEnumerable<Enum> GetApprovedSubModules()
		{
			if (IsSatisfied(_License.Restrictions) &&
				_License.Modules != null && _License.Modules.Length > 0)
			{
				foreach (var subModuleDescription in _Configuration.SubModuleDescriptions.Values)
				{
					foreach (var moduleDescription in _Configuration.ModuleDescriptions.Values)
					{
						// Only license modules with at least one submodule match, and the
						// ModuleValue test pairs each submodule description with its own parent.
						var module = _License.Modules.Find(
							m => m.Name == moduleDescription.Name && m.SubModules != null && m.SubModules.Length > 0);
						if (module != null && moduleDescription.Value.Equals(subModuleDescription.ModuleValue) &&
							module.SubModules.Contains(s => s.Name == subModuleDescription.Name))
						{
							yield return (Enum)subModuleDescription.Value;
						}
					}
				}
			}
		}

		public IEnumerable<Enum> GetApprovedFeatures()
		{
			if (IsSatisfied(_License.Restrictions) &&
				_License.Modules != null && _License.Modules.Length > 0)
			{
				foreach (var featureDescription in _Configuration.FeatureDescriptions.Values)
				{
					foreach (var subModuleDescription in _Configuration.SubModuleDescriptions.Values)
					{
						foreach (var moduleDescription in _Configuration.ModuleDescriptions.Values)
						{
							var module = _License.Modules.Find(
								m => m.Name == moduleDescription.Name && m.SubModules != null && m.SubModules.Length > 0);
							if (module != null && moduleDescription.Value.Equals(subModuleDescription.ModuleValue))
							{
								// Submodules without features are skipped by this predicate, and a
								// feature is yielded only when its license entry passes its own
								// restrictions.
								var subModule =
									module.SubModules.Find(
										s => s.Name == subModuleDescription.Name && s.Features != null && s.Features.Length > 0);
								if (subModule != null && subModuleDescription.Value.Equals(featureDescription.SubModuleValue) &&
									subModule.Features.Contains(featureBase => featureBase.Name == featureDescription.Name && IsSatisfied(featureBase.Restrictions)))
								{
									yield return (Enum)featureDescription.Value;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a filtered copy of the license tree: new Module and SubModule objects carry Name
		/// and Description, while passing features are added as the same instances taken from the
		/// license.
		/// </summary>
		public ICollection<Module> GetApproved()
		{
			var result = new Collection<Module>();

			// When the license-wide restrictions fail, the result is an empty collection rather
			// than null.
			if (IsSatisfied(_License.Restrictions))
			{
				if (_License.Modules != null && _License.Modules.Length > 0)
				{
					foreach (var sourceModule in _License.Modules)
					{
						var module = new Module {Description = sourceModule.Description, Name = sourceModule.Name};
						result.Add(module);
						if (sourceModule.SubModules != null && sourceModule.SubModules.Length > 0)
						{
							var subModules = new Collection<SubModule>();

							foreach (var sourceSubModule in sourceModule.SubModules)
							{
								var subModule = new SubModule {Description = sourceSubModule.Description, Name = sourceSubModule.Name};
								subModules.Add(subModule);
								if (sourceSubModule.Features != null && sourceSubModule.Features.Length > 0)
								{
									var features = new Collection<FeatureBase>();
									foreach (var feature in sourceSubModule.Features)
									{
										// Features that fail their restrictions are dropped, so a
										// submodule whose features all fail gets an empty array,
										// while one with no features in the license keeps Features
										// unset.
										if (IsSatisfied(feature.Restrictions))
										{
											features.Add(feature);
										}
									}

									subModule.Features = features.ToArray();
								}
							}

							module.SubModules = subModules.ToArray();
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the raw description for an enum value without consulting the license.
		/// </summary>
		public IDescription GetModuleDescription(Enum module)
		{
			return _Configuration.ModuleDescriptions[module];
		}

		public IDescription GetSubModuleDescription(Enum module)
		{
			return _Configuration.SubModuleDescriptions[module];
		}

		public IDescription GetFeatureDescription(Enum module)
		{
			return _Configuration.FeatureDescriptions[module];
		}

		/// <summary>
		/// Returns the license's feature entry as T, or null when the entry is absent, fails its
		/// restrictions or is not a T.
		/// </summary>
		public T GetFeature<T>(Enum feature) where T : FeatureBase
		{
			var featureDescription = _Configuration.FeatureDescriptions[feature];
			var subModuleDescription = _Configuration.SubModuleDescriptions[featureDescription.SubModuleValue];
			var moduleDescription = _Configuration.ModuleDescriptions[subModuleDescription.ModuleValue];
			return GetFeature<T>(moduleDescription.Name, subModuleDescription.Name, featureDescription.Name);
		}

		/// <summary>
		/// Collects the enum values of public static fields on collectionType that carry TAttribute
		/// and whose attribute makes condition return true; only the first such attribute per field
		/// is tested, and inherited attributes are ignored.
		/// </summary>
		private ICollection<Enum> QueryFields<TAttribute>(Type collectionType, F<TAttribute, bool> condition)
		{
			var result = new List<Enum>();

			var fields = collectionType.GetFields(BindingFlags.Public | BindingFlags.Static);
			foreach (var field in fields)
			{
				var attributes = field.GetCustomAttributes(typeof (TAttribute), false);
				if (attributes != null && attributes.Length > 0)
				{
					var attr = (TAttribute) attributes[0];
					// Enum members are public static fields, so GetValue(null) yields the member's
					// value.
					var value = (Enum) field.GetValue(null);

					if (condition(attr))
					{
						result.Add(value);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// A module counts as present when the license-wide restrictions hold and an entry with
		/// that name exists; its submodules and features are not inspected.
		/// </summary>
		private bool HasModule(string module)
		{
			Ensure.ArgumentNotNullOrEmptyString(module, "module");

			if (IsSatisfied(_License.Restrictions) &&
				_License.Modules != null && _License.Modules.Length > 0)
			{
				var modul = _License.Modules.Find(m => m.Name == module);

				if (modul != null)
				{
					return true;
				}
			}

			return false;
		}

		private bool HasSubModule(string module, string subModule)
		{
			Ensure.ArgumentNotNullOrEmptyString(module, "module");
			Ensure.ArgumentNotNullOrEmptyString(subModule, "subModule");

			if (IsSatisfied(_License.Restrictions) &&
				_License.Modules != null && _License.Modules.Length > 0)
			{
				var modul = _License.Modules.Find(m => m.Name == module);

				if (modul != null && modul.SubModules != null && modul.SubModules.Length > 0)
				{
					// The submodule is searched only inside the named module, so an equal name
					// under another module does not match.
					var subLizenz = modul.SubModules.Find(s => s.Name == subModule);
					if (subLizenz != null)
					{
						return true;
					}
				}
			}

			return false;
		}

		private bool HasFeature(string module, string subModule, string feature)
		{
			Ensure.ArgumentNotNullOrEmptyString(module, "module");
			Ensure.ArgumentNotNullOrEmptyString(subModule, "subModule");
			Ensure.ArgumentNotNullOrEmptyString(feature, "feature");

			if (IsSatisfied(_License.Restrictions) &&
				_License.Modules != null && _License.Modules.Length > 0)
			{
				var modul = _License.Modules.Find(m => m.Name == module);

				if (modul != null && modul.SubModules != null && modul.SubModules.Length > 0)
				{
					var subLizenz = modul.SubModules.Find(s => s.Name == subModule);
					if (subLizenz != null && subLizenz.Features != null && subLizenz.Features.Length > 0)
					{
						var fl =
							subLizenz.Features.Find(f => f.Name == feature);

						// Unlike modules and submodules, a feature must also satisfy its own
						// restrictions.
						if (fl != null && IsSatisfied(fl.Restrictions))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		private T GetFeature<T>(string module, string subModule, string feature) where T : FeatureBase
		{
			Ensure.ArgumentNotNullOrEmptyString(module, "module");
			Ensure.ArgumentNotNullOrEmptyString(subModule, "subModule");
			Ensure.ArgumentNotNullOrEmptyString(feature, "feature");

			if (IsSatisfied(_License.Restrictions) &&
				_License.Modules != null && _License.Modules.Length > 0)
			{
				var modul = _License.Modules.Find(m => m.Name == module);

				if (modul != null && modul.SubModules != null && modul.SubModules.Length > 0)
				{
					var subLizenz = modul.SubModules.Find(s => s.Name == subModule);
					if (subLizenz != null && subLizenz.Features != null && subLizenz.Features.Length > 0)
					{
						var fl =
							subLizenz.Features.Find(f => f.Name == feature);

						// The type test makes an entry of another FeatureBase subtype return null
						// instead of failing the cast.
						if (fl != null && IsSatisfied(fl.Restrictions) && fl is T)
						{
							return (T) fl;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Null restrictions allow everything, and a set ValidFrom or ValidTo fails when there is
		/// no time provider. Both bounds are inclusive: a time equal to ValidTo passes, because
		/// only a time greater than ValidTo fails.
		/// </summary>
		private bool IsSatisfied(Restrictions restrictions)
		{
			if (restrictions == null)
			{
				return true;
			}

			if (restrictions.ValidFrom != null)
			{
				if (_Context.TimeProvider == null ||
					_Context.TimeProvider.GetTime() < restrictions.ValidFrom.Value)
				{
					return false;
				}
			}

			if (restrictions.ValidTo != null)
			{
				if (_Context.TimeProvider == null ||
					_Context.TimeProvider.GetTime() > restrictions.ValidTo.Value)
				{
					return false;
				}
			}

			// A missing or empty machine list means no machine binding; otherwise the context's
			// MachineId must appear in the list.
			if (restrictions.MachineIds == null || restrictions.MachineIds.Length == 0)
			{
				return true;
			}

			return restrictions.MachineIds.Contains(_Context.MachineId);
		}

		/// <summary>
		/// Reads the FeatureCollectionAttribute on the enum's type and returns its Module value; an
		/// enum type without that attribute throws InvalidOperationException.
		/// </summary>
		private static Enum GetSubModule(Enum feature)
		{
			var type = feature.GetType();
			if (type.IsDefined(typeof(FeatureCollectionAttribute), false))
			{
				var fc = (FeatureCollectionAttribute)type.GetCustomAttributes(typeof(FeatureCollectionAttribute), false)[0];

				return fc.Module;
			}

			throw new InvalidOperationException(String.Format("Das Feature <{0}> ist kein Teil einer Feature Collection", feature));
		}

		/// <summary>
		/// Same lookup, keyed by a type argument instead of an enum value.
		/// </summary>
		private static Enum GetSubModule<TFeatureCollection>()
		{
			var type = typeof(TFeatureCollection);
			if (type.IsDefined(typeof(FeatureCollectionAttribute), false))
			{
				var fc = (FeatureCollectionAttribute)type.GetCustomAttributes(typeof(FeatureCollectionAttribute), false)[0];

				return fc.Module;
			}

			throw new InvalidOperationException(String.Format("Das Feature <{0}> ist kein Teil einer Feature Collection", type));
		}

		/// <summary>
		/// Reads the SubModuleCollectionAttribute on the enum's type and returns its Module value,
		/// throwing InvalidOperationException when the attribute is absent.
		/// </summary>
		private static Enum GetModule(Enum subModul)
		{
			var type = subModul.GetType();
			if (type.IsDefined(typeof(SubModuleCollectionAttribute), false))
			{
				var fc = (SubModuleCollectionAttribute)type.GetCustomAttributes(typeof(SubModuleCollectionAttribute), false)[0];

				return fc.Module;
			}

			throw new InvalidOperationException(String.Format("Das Untermodul <{0}> ist kein Teil einer Untermodul Collection", subModul));
		}

		private static Enum GetModule<TSubModuleCollection>()
		{
			var type = typeof(TSubModuleCollection);
			if (type.IsDefined(typeof(SubModuleCollectionAttribute), false))
			{
				var fc = (SubModuleCollectionAttribute)type.GetCustomAttributes(typeof(SubModuleCollectionAttribute), false)[0];

				return fc.Module;
			}

			throw new InvalidOperationException(String.Format("Das Untermodul <{0}> ist kein Teil einer Untermodul Collection", type));
		}

		/// <summary>
		/// Finds the enum member's field by its ToString name and returns the Name of its first T
		/// attribute, falling back to the member name when there is none.
		/// </summary>
		private static string GetName<T>(Enum module) where T : DescriptionAttribute
		{
			var type = module.GetType();
			var fi = type.GetField(module.ToString(), BindingFlags.Public | BindingFlags.Static);

			var attributes = fi.GetCustomAttributes(typeof(T), false);
			if (attributes.Length > 0)
			{
				var att = (T)attributes[0];
				return att.Name;
			}

			return module.ToString();
		}
	}
}
