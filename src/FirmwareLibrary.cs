using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.CompilerServices;
using System.Threading;
using Zalbeza.Properties;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Tar;

namespace Zalbeza
{
  /// <summary>
  /// Runs each wizard step (extract, backup, erase, upload, verify) on its own background thread
  /// and reports the result through a completion event; only one worker may be alive at a time,
  /// which WaitOnThread enforces before each start.
  /// </summary>
  class FirmwareLibrary
  {
    //Event handler returns completion status along with sender
    public event EventHandler<FirmwareEventArgs> ExtractComplete;
    public event EventHandler<FirmwareEventArgs> BackupComplete;
    public event EventHandler<FirmwareEventArgs> EraseComplete;
    public event EventHandler<FirmwareEventArgs> UploadComplete;
    public event EventHandler<FirmwareEventArgs> VerificationComplete;

    //Event handler returns what percent of total is done along with sender
    public event EventHandler<ProgressEventArgs> EraseProgressChanged;
    public event EventHandler<ProgressEventArgs> UploadProgressChanged;

    //Handle for callback
    private CallBackProgress callback;

    //ative thread handler
    private volatile Thread activeThread;

    private volatile Device device;

    //Vars for Upload operation
    string SendPath;

    //Vars for Erase operation
    long FileSize;

    //Var for extract operation
    string ArchivePath;

    //var for upload progress timer
    uint ulCount=0;
    uint ulSectors = 0;

/*-----------------------------------------------------------------------------
 *							   PUBLIC FUNCTIONS 							  
 *---------------------------------------------------------------------------*/
#region public
    public FirmwareLibrary()
    {
	} 
    
    //Sync thread with worker thread and check whether it is safe to start
    //a new thread. If successful start the worker thread
    public void ExtractArchiveAsync(Device dev, string archivePath)
    {
      //Wait a few seconds for  thread to become ready
      if( !this.WaitOnThread() ) 
      {
        //Could not sync thread and execute in a safe way
        throw new Exception("Error! Could not start thread!");
      }

      ArchivePath = archivePath;
      device = dev;

      //Asynchronous call to worker thread
      Thread workerThread = new Thread(new ThreadStart(ArchiveWorker));
      // Background threads do not keep the process alive, so closing the wizard ends a running
      // step without waiting for it.
      workerThread.IsBackground = true;
      workerThread.Start();

      //place a check to thread here incase of problems with syncronization
      activeThread = workerThread;
    }

    //Sync thread with worker thread and check whether it is safe to start
    //a new thread. If successful start the worker thread
    public void BackupFirmwareAsync()
    {
      //Wait a few seconds for  thread to become ready
      if( !this.WaitOnThread() ) 
      {
          //Could not sync thread and execute in a safe way
          throw new Exception("Error! Could not start thread!");
      }

      //Asynchronous call to worker thread
      Thread workerThread = new Thread(new ThreadStart(BackupWorker));
      workerThread.IsBackground = true;
      workerThread.Start();

      //place a check to thread here incase of problems with syncronization
      activeThread = workerThread;
    }

    //Sync thread with worker thread and check whether it is safe to start
    //a new thread. If successful start the worker thread
    public void EraseFirmwareAsync(Device dev, long fileSize)
    {
        //Wait a few seconds for  thread to become ready
        if( !this.WaitOnThread() ) 
        {
            //Could not sync thread and execute in a safe way
            throw new Exception("Error! Could not start thread!");
        }

        device = dev;
        FileSize = fileSize;

        //Asynchronous call to worker thread
        Thread workerThread = new Thread(new ThreadStart(EraseWorker));
        workerThread.IsBackground = true;
        workerThread.Start();

        //place a check to thread here incase of problems with syncronization
        activeThread = workerThread;
    }

    //Sync thread with worker thread and check whether it is safe to start
    //a new thread. If successful start the worker thread
    public void UploadFirmwareAsync(string sendPath)
    {
        // FileSize is not set here; upload progress uses the value left by the last
        // EraseFirmwareAsync call, so erase must run first.

        //Wait a few seconds for  thread to become ready
        if( !this.WaitOnThread() ) 
        {
            //Could not sync thread and execute in a safe way
            throw new Exception("Error! Could not start thread!");
        }

        SendPath = sendPath;

        //Asynchronous call to worker thread
        Thread workerThread = new Thread(new ThreadStart(UploadWorker));
        workerThread.IsBackground = true;
        workerThread.Start();

        //place a check to thread here incase of problems with syncronization
        activeThread = workerThread;
    }

    //Sync thread with worker thread and check whether it is safe to start
    //a new thread. If successful start the worker thread
    public void VerifyFirmwareAsync()
    {
        //Wait a few seconds for  thread to become ready
        if( !this.WaitOnThread() ) 
        {
            //Could not sync thread and execute in a safe way
            throw new Exception("Error! Could not start thread!");
        }

        //Asynchronous call to worker thread
        Thread workerThread = new Thread(new ThreadStart(VerificationWorker));
        workerThread.IsBackground = true;
        workerThread.Start();

        //place a check to thread here incase of problems with syncronization
        activeThread = workerThread;
    } 
#endregion

/*-----------------------------------------------------------------------------
 *							  WORKER THREAD FUNCTIONS						  
 *---------------------------------------------------------------------------*/
#region threads
    //extract archive
    private void ArchiveWorker()
    {
        FileStream readFile = null;
        FileStream writeFile = null;
        try
        {
      //Check that file exists
      if( !File.Exists(ArchivePath) )
      {
        throw new Exception("The file archive does not exist");
      }

      //open archive file for read
      readFile = File.Open(ArchivePath,FileMode.Open,FileAccess.Read);

      //open file for writing
      writeFile = File.Open(MainWizard.DownloadPath + Settings.Default.TempFileName, FileMode.Create, FileAccess.Write);

      //check file size
      if (readFile.Length < 5)
      {
        readFile.Close();  //      make sure this isn't an archive file
        writeFile.Close();
        throw new Exception("The file archive does not exist");
      }

      //read from file
      byte[] buff = new byte[readFile.Length];
      // The whole archive is read into memory and cast to int, so files over 2 GB cannot be
      // handled.
      readFile.Read(buff, 0, (int)readFile.Length);

      //get header
      string headerFile = new UTF8Encoding().GetString(buff,0,8);

      //check header
      Device deviceCheck = CheckFileHeader(headerFile);

      // A header matching no known model writes nothing to the temp file, and the device check
      // below then rejects it.
      switch (deviceCheck)
        {
            case Device.KT300:
           // Example: a 1000-byte KT300 file yields a 996-byte temp archive; the prefix length
           // differs by model, so these offsets must stay in step with the header settings.
           writeFile.Write(buff, 4, buff.Length - 4);  // strip 4 bytes from front
           break;

          case Device.KT300W:
           writeFile.Write(buff, 6, buff.Length - 6);  // strip 6 bytes from front
           break;

          case Device.KT300M:
           writeFile.Write(buff, 6, buff.Length - 6);  // strip 6 bytes from front
           break;
        }

       // Files are flushed and closed before the model check so the temp file is complete, and
       // handles are freed even when the check throws.
       writeFile.Flush();

     //close files for read/write
      readFile.Close();
      writeFile.Close();

      // The temp file is written before this check, so a mismatched archive still leaves a
      // stripped copy on disk.
      if (deviceCheck != device)
      {
          UsbHandler.Dll_WriteLog("ERROR: The file archive does not match the type expected! Header: " + headerFile);
          throw new Exception("The file archive does not match the type expected!");
      }


      //Extract files from archive
      if(headerFile.IndexOf("PK") > 0)  // ZIP extraction
      {
          if( !this.ExtractArchiveZip(MainWizard.DownloadPath + Settings.Default.TempFileName, MainWizard.SendPath) )
          {
              throw new Exception("Error extracting files from archive");
          }
      }
      else  // TAR extraction
      {
          if( !this.ExtractArchiveTar(MainWizard.DownloadPath + Settings.Default.TempFileName, MainWizard.SendPath) )
          {
              throw new Exception("Error extracting files from archive");
          }
      }

      //signal success after a short delay
      Thread.Sleep(1000);

          // The first argument is "cancelled"; every caller passes true only on error, so
          // subscribers read it as a failure flag next to Error.
          OnExtractCompleteEvent(new FirmwareEventArgs(false,null));
        }

        //error while extracting archive send 
        catch (Exception ex)
        {
          OnExtractCompleteEvent(new FirmwareEventArgs(true,ex));
        }         
        finally
        {
          if (readFile != null)
            readFile.Close();
          if (writeFile != null)
            writeFile.Close();
        }
    }

    //make backup of device data
    private void BackupWorker()
    {
        try
        {
            // The native calls return 0 on success; any positive code is treated as failure.
            if( UsbHandler.Dll_DumpDeviceData("Backup")>0 )
            {
                 throw new Exception("Failed to make backup of firmware!");
            }

            //signal success after successful backup with 1 second delay
            Thread.Sleep(1000);

            OnBackupCompleteEvent(new FirmwareEventArgs(false,null));
        }

        //Error while making backup
        catch (Exception ex)
        {
            OnBackupCompleteEvent(new FirmwareEventArgs(true,ex));
        }
    }
    
    //erase firmware memory
    private void EraseWorker()
    {
        uint uiTimeToSleep = 0;
        uint uiCount      = 0;
		try
		{
          if( UsbHandler.Dll_EraseFirmware((uint)FileSize)>0 )
          {
              throw new Exception("Failed to send erase command to device");
          }

          // KT300 always shows 20 steps of 500 ms (10 s); other models show one step per 64 KiB,
          // e.g. a 1 MiB image gives 16 steps or 8 s.
          if(device==Device.KT300)
          {
              uiTimeToSleep = 20; // fixed number of progress steps for KT300
          }
          else
          {
              // Below 64 KiB this is 0, so no progress events are raised before polling starts.
              uiTimeToSleep = (uint)(FileSize/65536);
          }

          while(uiCount < uiTimeToSleep)
          {
              uiCount++;
              // The countdown only paces the progress bar; real completion is checked by the
              // polling loop below, which has no timeout and blocks the thread until the device
              // reports 0.
              Thread.Sleep(500);
              
              //signal progress change
              OnEraseProgressEvent(new ProgressEventArgs(false,null,uiCount,uiTimeToSleep));

          }

          while( UsbHandler.Dll_IsEraseComplete() != 0 ); // keep looping until done

          //signal success
          OnEraseCompleteEvent(new FirmwareEventArgs(false,null));
		}

		//un-sent message from failed call
		catch(Exception ex) {
            OnEraseCompleteEvent(new FirmwareEventArgs(true,ex));
		}
    }
    
    //Send firmware update
    private void UploadWorker()
    {
        // Upload progress is estimated from elapsed time rather than device feedback: one step per
        // 64 KiB per second, a third of that for KT300. Example: 3 MiB gives 48 steps, or 16 on
        // KT300.
        ulCount = 0;
        ulSectors=(uint)(FileSize/65536);
        if( device == Device.KT300 )
        {
            ulSectors = ulSectors/3;
        }

        TimerCallback myTimerCallback = new TimerCallback(UploadTimer);
	    // First tick after 500 ms, then every second.
	    Timer myTimer = new Timer(myTimerCallback, null, 500, 1000);

         // The delegate is kept in a field so the garbage collector does not reclaim it while
         // native code still holds the callback pointer.
         callback = new CallBackProgress(UploadProgressHandler);

        try
        {
            //Upload Files
            if( UsbHandler.Dll_UploadFile(SendPath,callback)>0 )
            {
              throw new Exception("Could not upload firmware files");
            }

            //return after wait so all operation is complete
            OnUploadCompleteEvent(new FirmwareEventArgs(false,null));
        }

        //Error while uploading files
        catch (Exception ex)
        {
    
            OnUploadCompleteEvent(new FirmwareEventArgs(true,ex));
        }

        //Dispose of timer
        finally
        {
            // The timer is disposed on every path so no progress ticks fire after the completion
            // event.
            myTimer.Dispose();
        }
	}
  
  //verify firmware
    private void VerificationWorker()
    {
        try
        {
            //Dump data from device
            if ( UsbHandler.Dll_DumpDeviceData(MainWizard.DumpPath) > 0 )
            {
                throw new Exception("Error, dumping files from flash memory!");
            }

            //create directory listing on pc
            string[] SendFilePath = Directory.GetFiles(MainWizard.SendPath);

            try
            {
                // Every file sent, except the temp archive, must have a dump copy with the same
                // name and hash; an empty send folder passes.
                foreach (string Sent in SendFilePath)
                {
                    //check for temp file
                    if (Sent.Remove(0, Sent.LastIndexOf("\\") + 1) != "temp.bin")
                    {
                        //compare files from directory listing
                        if (CompareFiles(Sent, MainWizard.DumpPath + Sent.Remove(0, Sent.LastIndexOf("\\") + 1)) == false)
                        {
                            throw new Exception("Error, file inconcistency! Files don't match!");
                        }
                    }
                }
            }
            catch
            {
                // Any error in the loop, including a missing dump file, is reported as the same
                // mismatch.
                throw new Exception("Error, file inconcistency! Files don't match!");
            }

            //signal success after checking files
            OnVerificationCompleteEvent(new FirmwareEventArgs(false,null));
        }

        //error while verifying files
        catch( Exception ex)
        {
            OnVerificationCompleteEvent(new FirmwareEventArgs(true,ex));
        }
    } 
#endregion

/*-----------------------------------------------------------------------------
 *							    MISC FUNCTIONS						  
 *---------------------------------------------------------------------------*/
#region misc

    //Waits for the active thread to finish
    bool WaitOnThread()
    {
        // Ten retries at 500 ms give about 5.5 s before giving up.
        int iTimeOut = 10;
        
        //wait for approximately 5 seconds for thread to be safe
        while(!this.IsThreadExecSafe())
        {
            Thread.Sleep(500);
            // Post-decrement compares the old value, so the loop sleeps 11 times before returning
            // false.
            if(iTimeOut--==0)
            {
                return false;
            }
        }

        //thread is safe to access
        return true;
    }

    //checks if thread is safe to execute
    bool IsThreadExecSafe()
    {
        //check if there is already a running thread
        if(activeThread!= null)
        {
            if(activeThread.IsAlive==true)
            {
                return false;
            }
        }

        return true;
    }

    //callback from dll reporting upload progress
    void UploadProgressHandler(uint bytesSent, uint bytesTotal)
    {
        OnUploadProgressEvent(new ProgressEventArgs(false,null,bytesSent,bytesTotal));
    }

    //extracting zip archive
    bool ExtractArchiveZip(string archivePath, string extractPath)
    {
		ZipFile zipFile = null;

		try
		{
            zipFile = new ZipFile(archivePath);

            foreach (ZipEntry entry in zipFile)
            {
                string target = GetExtractTarget(extractPath, entry.Name);
                if (target == null)
                {
                    return false;
                }

                if (entry.IsDirectory)
                {
                    Directory.CreateDirectory(target);
                    continue;
                }

                if (!entry.IsFile)
                {
                    continue;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(target));
                using (Stream input = zipFile.GetInputStream(entry))
                using (FileStream output = File.Create(target))
                {
                    input.CopyTo(output);
                }
            }
		}
		catch
		{
		  return false;
		}
		finally
		{
		  if (zipFile != null)
		  {
		    zipFile.Close();
		  }
		}

        return true;
    }

    //resolve an archive entry name to a full path below the extract folder
    private static string GetExtractTarget(string extractPath, string entryName)
    {
        // An empty target path resolves against the working directory. The trailing separator
        // keeps a sibling folder such as "out2" from passing the prefix check for "out".
        string root = Path.GetFullPath(string.IsNullOrEmpty(extractPath) ? "." : extractPath);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }

        string target = Path.GetFullPath(Path.Combine(root, entryName.TrimStart('/', '\\')));
        // Entry names that climb out of the extract folder with ".." or a rooted path return null,
        // which aborts the whole extraction.
        return target.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? target : null;
    }

    bool ExtractArchiveTar(string archivePath, string extractPath)
    {
        try
        {
            //make a TarInputStream out of a FileStream
            Stream inStream = new FileStream(archivePath, FileMode.Open, FileAccess.Read);
            try
            {
                TarInputStream tarIn = new TarInputStream(inStream);
                TarEntry entry;

                //extract the contents
                while ((entry = tarIn.GetNextEntry()) != null)
                {
                    string target = GetExtractTarget(extractPath, entry.Name);
                    if (target == null)
                    {
                        return false;
                    }

                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (FileStream output = File.Create(target))
                    {
                        tarIn.CopyEntryContents(output);
                    }
                }
            }
            finally
            {
                inStream.Close();
            }
        }
        catch
        {
            return false;
        }

        return true;
    }

    // valid for upload procedure only (after erase)
    //timer method to get progress of upload as it is one-way communication (can't get feedback from buffer) KT300W & KT300M Flash write speeds are SLOW!
	public void UploadTimer(Object stateInfo)
	{
		    // Stops at ulSectors so the bar never passes 100% even if the upload runs longer than
		    // estimated.
		    if(ulCount < ulSectors)
		    {
			    ulCount++;
			    OnUploadProgressEvent(new ProgressEventArgs(false,null,ulCount,ulSectors));
		    }
	}

    //check header of file
    public static Device CheckFileHeader(string header)
    {
        // Checked in this order, so a KT300 header that also appears inside another model's header
        // wins first.
        if (header.IndexOf(Settings.Default.FileHeaderKT300) >= 0)
            return Device.KT300;
        else if (header.IndexOf(Settings.Default.FileHeaderKT300W) >= 0)
            return Device.KT300W;
        else if (header.IndexOf(Settings.Default.FileHeaderKT300M) >= 0)
            return Device.KT300M;

        return Device.NA;
    }

    //compare two files by md5 hash
    public static bool CompareFiles(String filePathSent, String filePathReceived)
    {
        if (filePathSent == null || filePathReceived == null)
            return false;

        try
        {
            String hashFileSend = FirmwareLibrary.GetMd5Hash(filePathSent);
            String hashFileReceived = FirmwareLibrary.GetMd5Hash(filePathReceived);
            // Hashes are compared as hex text, ignoring case.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            if (comparer.Compare(hashFileSend, hashFileReceived) == 0)
                return true;
            else
                return false;
        }
        catch
        {
            return false;
        }

    }

    // get md5 hash of file
    public static string GetMd5Hash(string path)
    {
        byte[] hash;
        using (MD5 md5 = System.Security.Cryptography.MD5.Create())
        using (FileStream stream = File.OpenRead(path))
        {
            hash = md5.ComputeHash(stream);
        }
        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }

        return sb.ToString();
    }

    // comapre md5 hash with saved hash string
    public static bool VerifyMd5Hash(string path, string hash)
    {
        string testHash = GetMd5Hash(path);
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;

        if (comparer.Compare(testHash, hash) == 0)
            return true;
        else
            return false;
    }

    //check for device version  KT300W + KT300M
    public static Device CheckDeviceVersion()
    {
        StringBuilder szBuf = new StringBuilder(1000);
        string sBuf = null;
        int returnCode = 0;
        uint vidPidNewDevice = 0;

        try
        {
            returnCode = UsbHandler.Dll_GetProductId(szBuf);
        }
        catch 
        {
            return Device.NA;
        }

        // A return of 0 from the native call means no device was read.
        if (returnCode == 0)
            return Device.NA;

        sBuf = szBuf.ToString();

        // product id substring converted from hex to uint32
        vidPidNewDevice = Convert.ToUInt32(sBuf.Substring(sBuf.IndexOf("pid_") + 4, 4), 16);

        if (vidPidNewDevice == Settings.Default.ProductId300)
        {
            return Device.KT300;
        }
        else if (vidPidNewDevice == Settings.Default.ProductId300W)
        {
            return Device.KT300W;
        }
        else if (vidPidNewDevice == Settings.Default.ProductId300M)
        {
            return Device.KT300M;
        }

        return Device.NA;
    }

#endregion

/*-----------------------------------------------------------------------------
 *							   PROTECTED FUNCTIONS						  
 *---------------------------------------------------------------------------*/
#region Protected
    //Protected function called when thread exits
    protected virtual void OnExtractCompleteEvent(FirmwareEventArgs e)
    {
        //Copy to temp variable to be thread safe
        EventHandler<FirmwareEventArgs> tempEvent = ExtractComplete;

        // Completion events are raised on a thread pool thread through BeginInvoke, once for each
        // subscriber, and handlers must marshal to the UI thread themselves.
        if(tempEvent!=null)
        {
            AsyncCallback completedCallback = new AsyncCallback(AsyncExtractComplete);
            //Asynchronous raising of the event
            foreach (EventHandler<FirmwareEventArgs> handler in tempEvent.GetInvocationList())
            {
                handler.BeginInvoke(this, e, completedCallback, handler);
            }
        }
    }

    //Protected function called when thread exits
    protected virtual void OnBackupCompleteEvent(FirmwareEventArgs e)
    {
        //Copy to temp variable to be thread safe
        EventHandler<FirmwareEventArgs> tempEvent = BackupComplete;

        if(tempEvent!=null)
        {
            AsyncCallback completedCallback = new AsyncCallback(AsyncBackupComplete);
            //Asynchronous raising of the event
            foreach (EventHandler<FirmwareEventArgs> handler in tempEvent.GetInvocationList())
            {
                handler.BeginInvoke(this, e, completedCallback, handler);
            }
        }
    }

    //Protected function called when thread exits
    protected virtual void OnEraseCompleteEvent(FirmwareEventArgs e)
    {
        //Copy to temp variable to be thread safe
        EventHandler<FirmwareEventArgs> tempEvent = EraseComplete;

        if(tempEvent!=null)
        {
            AsyncCallback completedCallback = new AsyncCallback(AsyncEraseComplete);
            //Asynchronous raising of the event
            foreach (EventHandler<FirmwareEventArgs> handler in tempEvent.GetInvocationList())
            {
                handler.BeginInvoke(this, e, completedCallback, handler);
            }
        }
    }

    //Protected function called when thread exits
    protected virtual void OnUploadCompleteEvent(FirmwareEventArgs e)
    {
        //Copy to temp variable to be thread safe
        EventHandler<FirmwareEventArgs> tempEvent = UploadComplete;

        if(tempEvent!=null)
        {
            AsyncCallback completedCallback = new AsyncCallback(AsyncUploadComplete);
            //Asynchronous raising of the event
            foreach (EventHandler<FirmwareEventArgs> handler in tempEvent.GetInvocationList())
            {
                handler.BeginInvoke(this, e, completedCallback, handler);
            }
        }
    }

    //Protected function called when thread exits
    protected virtual void OnVerificationCompleteEvent(FirmwareEventArgs e)
    {
        //Copy to temp variable to be thread safe
        EventHandler<FirmwareEventArgs> tempEvent = VerificationComplete;

        if(tempEvent!=null)
        {
            AsyncCallback completedCallback = new AsyncCallback(AsyncVerificationComplete);
            //Asynchronous raising of the event
            foreach (EventHandler<FirmwareEventArgs> handler in tempEvent.GetInvocationList())
            {
                handler.BeginInvoke(this, e, completedCallback, handler);
            }
        }
    }

    //Protected function called from worker thread when
    //erase progress changes. Passes on the progress
    //to the subscribers
    protected virtual void OnEraseProgressEvent(ProgressEventArgs e) 
    {
        //Copy to temporary variable to be thread-safe.
        EventHandler<ProgressEventArgs> tempEvent=EraseProgressChanged;

        //event is defined
        if(tempEvent!=null)
        {
            //Invoke event
            tempEvent(this,e);
        }
    }

    //Protected function called from worker thread when
    //upload progress changes. Passes on the progress
    //to the subscribers
    protected virtual void OnUploadProgressEvent(ProgressEventArgs e) 
    {
        //Copy to temporary variable to be thread-safe.
        EventHandler<ProgressEventArgs> tempEvent=UploadProgressChanged;

        //event is defined
        if(tempEvent!=null)
        {
            //Invoke event
            tempEvent(this,e);
        }
    }

#endregion

/*-----------------------------------------------------------------------------
 *							   CALLBACK FUNCTIONS					  
 *---------------------------------------------------------------------------*/
#region Callbacks
    //Callback for asynchronous delegate call
    //When action is complete execute the clean up 
    //to exit the thread
    protected virtual void AsyncExtractComplete(IAsyncResult ar)
    {
        // The handler that BeginInvoke ran is the call's state, so subscribers changing meanwhile
        // do not matter.
        EventHandler<FirmwareEventArgs> workerDelegate = (EventHandler<FirmwareEventArgs>)ar.AsyncState;

        //Finish the asynchronous call
        workerDelegate.EndInvoke(ar);
    }

    //Callback for asynchronous delegate call
    //When action is complete execute the clean up 
    //to exit the thread
    protected virtual void AsyncBackupComplete(IAsyncResult ar)
    {
        EventHandler<FirmwareEventArgs> workerDelegate = (EventHandler<FirmwareEventArgs>)ar.AsyncState;

        //Finish the asynchronous call
        workerDelegate.EndInvoke(ar);
    }

    //Callback for asynchronous delegate call
    //When action is complete execute the clean up 
    //to exit the thread
    protected virtual void AsyncEraseComplete(IAsyncResult ar)
    {
        EventHandler<FirmwareEventArgs> workerDelegate = (EventHandler<FirmwareEventArgs>)ar.AsyncState;

        //Finish the asynchronous call
        workerDelegate.EndInvoke(ar);
    }

    //Callback for asynchronous delegate call
    //When action is complete execute the clean up 
    //to exit the thread
    protected virtual void AsyncUploadComplete(IAsyncResult ar)
    {
        EventHandler<FirmwareEventArgs> workerDelegate = (EventHandler<FirmwareEventArgs>)ar.AsyncState;

        //Finish the asynchronous call
        workerDelegate.EndInvoke(ar);
    }

    //Callback for asynchronous delegate call
    //When action is complete execute the clean up 
    //to exit the thread
    protected virtual void AsyncVerificationComplete(IAsyncResult ar)
    {
        EventHandler<FirmwareEventArgs> workerDelegate = (EventHandler<FirmwareEventArgs>)ar.AsyncState;

        //Finish the asynchronous call
        workerDelegate.EndInvoke(ar);
    }

        //Callback for upload progress
    protected virtual void AsyncUploadProgressChanged(IAsyncResult ar)
    {
        EventHandler<ProgressEventArgs> workerDelegate = UploadProgressChanged;

        //Finish the asynchronous call
        workerDelegate.EndInvoke(ar);
    }
#endregion
}

#region FirmwareEventArguments
//Parameters to pass with the event
public class FirmwareEventArgs : EventArgs
{
    /// <summary>
    /// Set true whenever the step failed; Error then holds the cause.
    /// </summary>
    private bool cancelled;
    private Exception error;

    public FirmwareEventArgs(bool cancel, Exception err)
    {
        cancelled=cancel;
        error=err;
    }

#region Properties
    public Exception Error
    {
        get{ return this.error;}
        set{ this.error=value;}
    }

    public bool Cancelled
    {
        get{return this.cancelled;}
        set{ this.cancelled=value;}
    }
#endregion

}

//Parameters to pass with event
public class ProgressEventArgs: FirmwareEventArgs
{
    /// <summary>
    /// The "bytes" names also carry step counts from the erase and upload timers, so only the ratio
    /// Sent/Total is meaningful.
    /// </summary>
    private uint bytesTotal;
    private uint bytesSent;

    public ProgressEventArgs(bool cancel, Exception err,
                                  uint sent,uint total): 
                                  base(cancel,err)
    {
        this.bytesSent=sent;
        this.bytesTotal=total;
    }

#region Properties
    public uint BytesSent
    {
        get{ return this.bytesSent;}
        set{ this.bytesSent=value;}
    }

    public uint BytesTotal
    {
        get{ return this.bytesTotal;}
        set{ this.bytesTotal=value;}
    }
#endregion

}
#endregion
}
