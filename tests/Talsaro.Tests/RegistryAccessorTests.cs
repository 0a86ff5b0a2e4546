/*
 * Writes a DWORD and a string through the RegistryAccessor singleton under a new GUID-named key,
 * in both the current-user and local-machine hives. It reads them back and checks that versions
 * are trimmed to major.minor. The shared parent test key is removed afterwards even when an
 * assertion fails.
 */
using System;
using Microsoft.Win32;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class RegistryAccessorTests
    {
        [Theory]
        [InlineData(RegistryHive.CurrentUser)]
        [InlineData(RegistryHive.LocalMachine)]
        public void WritesAndReadsDwordAndString(RegistryHive hive)
        {
            RegistryKey root = (hive == RegistryHive.CurrentUser) ? Registry.CurrentUser : Registry.LocalMachine;
            // A fresh GUID per run keeps runs from reading each other's values; only the parent is
            // deleted, which takes every subkey with it.
            string parent = "SOFTWARE\\TalsaroTests", sub = parent + "\\" + Guid.NewGuid().ToString("N");
            RegistryAccessor reg = RegistryAccessor.GetInstance();
            try
            {
                reg.SetDwordValue(new RegInfoProduct("MarginTop", root, sub), 42);
                reg.SetStringValue(new RegInfoProduct("BuildVersion", root, sub), "4.1.2.3");
                Assert.Equal(42, reg.GetDwordValue(new RegInfoProduct("MarginTop", root, sub)));
                string version = reg.GetStringValue(new RegInfoProduct("BuildVersion", root, sub));
                Assert.Equal("4.1", RegistryAccessor.GetVersionUntilSecondPeriod(version));
                Assert.Equal("4.1", RegistryAccessor.GetVersionUntilSecondPeriod("4.1"));
                // Reading from a key that does not exist throws ArgumentException instead of
                // returning null.
                Assert.Throws<ArgumentException>(() => reg.GetStringValue(new RegInfoProduct("X", root, sub + "\\none")));
            }
            finally
            {
                // Local-machine cleanup goes through the 32-bit registry view; false keeps
                // DeleteSubKeyTree quiet if the tree is already gone.
                RegistryKey view = (root == Registry.LocalMachine) ? RegistryKey.OpenBaseKey(hive, RegistryView.Registry32) : root;
                view.DeleteSubKeyTree(parent, false);
            }
        }
    }
}
