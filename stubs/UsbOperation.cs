// Stand-in for the USB printer port library: a device that is not here, so it finds no printer
// and links none.
namespace libUsbContorl
{
    public class UsbOperation
    {
        public int USBPortCount { get; private set; }

        public void FindUSBPrinter()
        {
            USBPortCount = 0;
        }

        public bool LinkUSB(int index)
        {
            return false;
        }

        public void CloseUSBPort()
        {
        }

        public bool SendData2USB(byte[] data, int length)
        {
            return false;
        }
    }
}
