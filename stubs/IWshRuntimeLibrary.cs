// Stand-in for the Windows Script Host shortcut object: Save writes a Windows shell link (.lnk)
// file that points at TargetPath.
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }

        string WorkingDirectory { get; set; }

        string Description { get; set; }

        string IconLocation { get; set; }

        int WindowStyle { get; set; }

        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string pathLink)
        {
            return new Shortcut(pathLink);
        }

        private sealed class Shortcut : IWshShortcut
        {
            private readonly string pathLink;

            public Shortcut(string pathLink)
            {
                this.pathLink = pathLink;
            }

            public string TargetPath { get; set; }

            public string WorkingDirectory { get; set; }

            public string Description { get; set; }

            public string IconLocation { get; set; }

            public int WindowStyle { get; set; }

            /// <summary>
            /// Writes the shell link header, then the description, working directory and target as
            /// counted Unicode strings, which the shell resolves as a relative path.
            /// </summary>
            public void Save()
            {
                using (BinaryWriter writer = new BinaryWriter(File.Create(pathLink)))
                {
                    const int HasName = 0x04, HasRelativePath = 0x08, HasWorkingDir = 0x10, HasIconLocation = 0x40, IsUnicode = 0x80;
                    writer.Write(0x4C);
                    writer.Write(new byte[] { 0x01, 0x14, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46 });
                    writer.Write(HasName | HasRelativePath | HasWorkingDir | HasIconLocation | IsUnicode);
                    writer.Write(new byte[4 + 8 * 3 + 4 + 4]);
                    writer.Write(WindowStyle);
                    writer.Write(new byte[2 + 2 + 4 + 4]);
                    foreach (string text in new[] { Description, TargetPath, WorkingDirectory, IconLocation })
                    {
                        string value = text ?? string.Empty;
                        writer.Write((ushort)value.Length);
                        writer.Write(Encoding.Unicode.GetBytes(value));
                    }
                }
            }
        }
    }
}
