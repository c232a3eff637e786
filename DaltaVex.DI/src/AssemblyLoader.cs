/*
 * Scans the folder holding the executing assembly for .dll files and skips those whose name ends
 * in "_accessor". It loads each remaining file and walks all its types. Each type whose interfaces
 * include IAssembler is created through a no-argument constructor, and its RegisterDependencies is
 * called at once, so registration happens during the scan. The loaded flag makes later AutoLoad
 * calls return early. It is set only after every file succeeds, so an exception from loading or
 * GetTypes leaves it false and a later call rescans from the start.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace DaltaVex.DI
{
    public class AssemblyLoader
    {
        private bool loaded;

        public void AutoLoad()
        {
            // Once set, the scan never repeats, even if new DLLs appear in the folder later.
            if(loaded) return;

            // An empty Location, as for assemblies loaded from bytes, skips the scan and leaves
            // loaded false.
            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            if(!string.IsNullOrEmpty(assemblyLocation))
            {
                DirectoryInfo assemblyDir = System.IO.Directory.GetParent(assemblyLocation);
                if(assemblyDir != null)
                {
                    string[] dllFiles = Directory.GetFiles(assemblyDir.FullName, "*.dll");
                    foreach(string filePath in dllFiles)
                    {
                        string assemblyKey = Path.GetFileNameWithoutExtension(filePath);
                        // Case is ignored, so "Foo_Accessor.dll" is skipped too.
                        if(!assemblyKey.EndsWith("_accessor", StringComparison.OrdinalIgnoreCase))
                        {
                            AssemblyName name = AssemblyName.GetAssemblyName(filePath);
                            Assembly ass = LoadAssemblyByName(name);
                            LoadTypes(ass.GetTypes());
                        }
                    }

                    loaded = true;
                }
            }
        }

        private Assembly LoadAssemblyByName(AssemblyName name)
        {
            Assembly existing = AppDomain.CurrentDomain.GetAssemblies().Where((Assembly ass) => {
                return ass.GetName().Equals(name);
            }).FirstOrDefault();

            // Falls back to loading by name into the current AppDomain when no already-loaded
            // assembly matched.
            return existing != null ? existing : AppDomain.CurrentDomain.Load(name);
        }

        private void LoadTypes(IEnumerable<Type> types)
        {
            foreach (Type type in types)
            {
                LoadType(type);
            }
        }

        private void LoadType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            HandleType(type);
        }

        private void HandleType(Type type)
        {
            HandleIAssemblerDerivedTypes(type);
        }

        private void HandleIAssemblerDerivedTypes(Type type)
        {
            // Also true for types that get IAssembler through a base class or another interface.
            Type interfaceType = type.GetInterfaces().FirstOrDefault(candidate => candidate == typeof(IAssembler));
            if (interfaceType != null)
            {
                IAssembler assembler = (IAssembler)type.InvokeMember(
                                                                    null, 
                                                                    BindingFlags.CreateInstance, 
                                                                    null, 
                                                                    null, 
                                                                    null);

                assembler.RegisterDependencies();
            }
        }
    }
}
