/*
 * Loads, saves and deletes one encrypted JSON save file under the app's persistent data path, one
 * step per frame. Request only queues a WorkContext. Each Update moves at most one waiting context
 * into the running list, and in Serial order only when that list is empty. It then steps every
 * running context and drops those marked end. A context's first step calls the Begin function for
 * its type, which starts an asynchronous FileStream read or write; later steps call the matching
 * End function until it stops returning AsyncContinue, and then the callback fires with that error
 * and a null result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

using System.Security.Cryptography;

public class LocalSaveDataService : MonoBehaviour, IAsyncRequest<LocalSaveDataService.RequestContext, LocalSaveDataService.ResultContext>
{

	/// <summary>
	/// Serialized to JSON and encrypted as the whole file; a successful Load replaces the service's
	/// data field with a new instance read from disk.
	/// </summary>
	[System.Serializable]
	public class Data
	{
		public const string signature = "GARRIREXRacingSaveData";

		public Data()
		{
		}

		public int version = 1;
		public string userID;
		public string passPhrase;
		public bool isInitialBoot = true;	// Upon local save service creation.
	}

	/// <summary>
	/// Only type is read, and UpdateWorkContext uses it to choose the Begin/End pair.
	/// </summary>
	public class RequestContext
	{
		public RequestContext(RequestType type)
		{
			this.type = type;
		}
		public RequestType type = RequestType.Load;
	};

	public class ResultContext
	{
		public ResultContext()
		{
		}
	};

	/// <summary>
	/// Per-request state kept between frames. begin is set after the first step, and end is set
	/// once the callback has fired or the request has failed; Update removes contexts with end set.
	/// fs, buffer and requestAsyncResult are filled by the Begin function and read by the End
	/// function.
	/// </summary>
	protected class WorkContext
	{
		public RequestContext requestContext;
		public IAsyncResult requestAsyncResult;
		public FileStream fs;
		public byte[] buffer;

		public delegate AsyncRequestError BeginFunc(WorkContext workContext);
		public delegate AsyncRequestError EndFunc(WorkContext workContext);
		public BeginFunc beginFunc;
		public BeginFunc endFunc;

		public AsyncCallback<ResultContext> callback;

		public bool begin;
		public bool end;
	};

	/// <summary>
	/// Serial runs one context at a time, so a Save and a Load on the same file never overlap.
	/// Nothing in this class changes execOrder from Serial.
	/// </summary>
	enum ExecOrder
	{
		Serial,
		Parallel,
	};

	public enum RequestType
	{
		Save = 0,
		Load,
		Delete,
	};

	/// <summary>
	/// Used as the password and the salt text for key derivation, so a file can only be decrypted
	/// with the same pair it was saved with.
	/// </summary>
	private const string CRYPTKEY = "YOUR_CRYPT_KEY";
	private const string CRYPTIV = "YOUR_CRYPT_IV";

	public string FILENAME = "SaveData";

	/// <summary>
	/// Null until a Load succeeds or a caller assigns it; BeginSave fails with InternalNullData
	/// while it is null.
	/// </summary>
	public Data data = null;

	private List<WorkContext> requestExecWaitList = new List<WorkContext>();
	private List<WorkContext> requestExecList = new List<WorkContext>();

	private ExecOrder execOrder = ExecOrder.Serial;

	/// <summary>
	/// Nothing starts until the next Update, and the callback later runs from Update on the main
	/// thread.
	/// </summary>
	public void Request(RequestContext req, AsyncCallback<ResultContext> callback)
	{
		WorkContext w = new WorkContext();

		w.requestContext = req;
		w.callback = callback;

		requestExecWaitList.Add(w);
	}

	private string saveFilePath
	{
		get
		{
			return Path.Combine(Application.persistentDataPath, FILENAME);
		}
	}

	void Update()
	{
		// Convert request to work.
		if (requestExecWaitList.Count > 0)
		{
			// Only the oldest waiting request is examined each frame, so requests start in the
			// order they were made.
			WorkContext t = requestExecWaitList[0];

			if (execOrder == ExecOrder.Serial)
			{
				// For example, a Save queued behind a Load starts on the frame after the Load's
				// context has been removed.
				if (requestExecList.Count <= 0)
				{
					requestExecList.Add(t);
					requestExecWaitList.Remove(t);
				}
			}
			else if (execOrder == ExecOrder.Parallel)
			{
				requestExecList.Add(t);
				requestExecWaitList.Remove(t);
			}
		}

		foreach (WorkContext w in requestExecList)
		{
			UpdateWorkContext(w);
		}

		// Removal happens after the loop so the list is not changed while it is being enumerated.
		requestExecList.RemoveAll((WorkContext c) =>
		{
			return c.end;
		});
	}

	/// <summary>
	/// The first call picks and runs the Begin function; every later call polls the End function.
	/// Each context ends exactly once with a single callback, either from an unknown type, a Begin
	/// error or a non-continue End result.
	/// </summary>
	void UpdateWorkContext(WorkContext workContext)
	{
		if (workContext.begin == false)
		{
			if (workContext.requestContext.type == RequestType.Load)
			{
				workContext.beginFunc = BeginLoad;
				workContext.endFunc = EndLoad;
			}
			else if (workContext.requestContext.type == RequestType.Save)
			{
				workContext.beginFunc = BeginSave;
				workContext.endFunc = EndSave;
			}
			else if (workContext.requestContext.type == RequestType.Delete)
			{
				workContext.beginFunc = BeginDelete;
				workContext.endFunc = EndDelete;
			}
			else
			{
				workContext.end = true;
				if (workContext.callback != null)
				{
					workContext.callback(null, AsyncRequestError.LocalSaveDataServiceInternalUnknownRequestType);
				}
			}

			// Skipped for an unknown type, because beginFunc is then unset.
			if (workContext.end == false)
			{
				AsyncRequestError err = workContext.beginFunc(workContext);
				if (err != AsyncRequestError.Success)
				{
					workContext.end = true;
					if (workContext.callback != null)
					{
						workContext.callback(null, err);
					}
				}
			}

			// Set even on failure. A failed context is already marked end and is removed this
			// frame, so its End function never runs.
			workContext.begin = true;
		}
		else
		{
			// AsyncContinue keeps the context running. Any other value, Success included, ends it.
			AsyncRequestError err = workContext.endFunc(workContext);

			if (err != AsyncRequestError.LocalSaveDataServiceInternalAsyncContinue)
			{
				workContext.end = true;
				if (workContext.callback != null)
				{
					workContext.callback(null, err);
				}
			}
		}
	}

	/// <summary>
	/// Sizes the buffer to the file length and starts a single asynchronous read of the whole file.
	/// A missing file is reported without opening anything.
	/// </summary>
	AsyncRequestError BeginLoad(WorkContext workContext)
	{
		AsyncRequestError err = AsyncRequestError.Success;

		if (File.Exists(saveFilePath) == false)
		{
			err = AsyncRequestError.LocalSaveDataServiceLoadFileNotFound;
		}
		else
		{
			try
			{
				FileInfo fi = new System.IO.FileInfo(saveFilePath);

				workContext.buffer = new byte[fi.Length];
				workContext.fs = new FileStream(saveFilePath, FileMode.Open, FileAccess.Read);
				workContext.requestAsyncResult = workContext.fs.BeginRead(workContext.buffer, 0, (int)fi.Length, null, null);
			}
			catch (Exception)
			{
				if (workContext.fs != null)
				{
					workContext.fs.Close();
				}
				err = AsyncRequestError.LocalSaveDataServiceInternalFileOpenFail;
			}
		}

		return err;
	}

	/// <summary>
	/// Polls the read. Once it completes, the method checks that the byte count matches the buffer,
	/// closes the stream, then decrypts and deserializes. data changes only when deserialization
	/// succeeds.
	/// </summary>
	AsyncRequestError EndLoad(WorkContext workContext)
	{
		AsyncRequestError err = AsyncRequestError.Success;

		if (workContext.requestAsyncResult == null)
		{
			err = AsyncRequestError.LocalSaveDataServiceInternalNullAsyncResult;
		}
		else if (workContext.requestAsyncResult.IsCompleted == false)
		{
			err = AsyncRequestError.LocalSaveDataServiceInternalAsyncContinue;
		}
		else
		{
			try
			{
				/* load! */
				if (workContext.fs.EndRead(workContext.requestAsyncResult) != workContext.buffer.Length)
				{
					err = AsyncRequestError.LocalSaveDataServiceInternalFileSizeNotEqual;
				}
				workContext.fs.Close();
			}
			catch (Exception)
			{
			}
			finally
			{
				if (workContext.fs != null)
				{
					workContext.fs.Close();
				}
			}

			// Decryption runs only on Success, so a short read never reaches the decryptor.
			if (err == AsyncRequestError.Success)
			{
				string rawString = DecryptString(workContext.buffer, CRYPTKEY, CRYPTIV);
				if (rawString == null)
				{
					err = AsyncRequestError.LocalSaveDataServiceInternalDecryptFail;
				}
				else
				{
					try
					{
						data = JsonHelper.Deserialize<Data>(rawString);
					}
					catch (Exception)
					{
						err = AsyncRequestError.LocalSaveDataServiceInternalJsonDeserializeFail;
					}
				}
			}
		}

		return err;
	}

	/// <summary>
	/// Serializes data, encrypts it and starts one asynchronous write. FileMode.Create truncates an
	/// existing file as soon as the stream opens.
	/// </summary>
	AsyncRequestError BeginSave(WorkContext workContext)
	{
		AsyncRequestError err = AsyncRequestError.Success;

		if (data == null)
		{
			err = AsyncRequestError.LocalSaveDataServiceInternalNullData;
		}
		else
		{
			string rawString = null;
			try
			{
				rawString = JsonHelper.Serialize(data, false);
			}
			catch (Exception)
			{
				err = AsyncRequestError.LocalSaveDataServiceInternalJsonDeserializeFail;
			}

			if (rawString != null)
			{
				workContext.buffer = CryptString(rawString, CRYPTKEY, CRYPTIV);
				if (workContext.buffer == null)
				{
					err = AsyncRequestError.LocalSaveDataServiceInternalCryptFail;
				}
				else
				{
					try
					{
						workContext.fs = new FileStream(saveFilePath, FileMode.Create, FileAccess.ReadWrite);

						workContext.requestAsyncResult = workContext.fs.BeginWrite(workContext.buffer, 0, workContext.buffer.Length, null, null);
					}
					catch (Exception)
					{
						err = AsyncRequestError.LocalSaveDataServiceInternalFileOpenFail;
						if (workContext.fs != null)
						{
							workContext.fs.Close();
						}
					}
				}
			}
		}

		return err;
	}

	/// <summary>
	/// Polls the write. Once it completes, any error raised by EndWrite becomes Unknown, and the
	/// stream is closed either way.
	/// </summary>
	AsyncRequestError EndSave(WorkContext workContext)
	{
		AsyncRequestError err = AsyncRequestError.Success;

		if (workContext.requestAsyncResult == null)
		{
			err = AsyncRequestError.LocalSaveDataServiceInternalNullAsyncResult;
		}
		else if (workContext.requestAsyncResult.IsCompleted == false)
		{
			err = AsyncRequestError.LocalSaveDataServiceInternalAsyncContinue;
		}
		else
		{
			try
			{
				/* save! */
				workContext.fs.EndWrite(workContext.requestAsyncResult);
			}
			catch (Exception)
			{
				err = AsyncRequestError.Unknown;
			}
			finally
			{
				if (workContext.fs != null)
				{
					workContext.fs.Close();
				}
			}
		}

		return err;
	}

	/// <summary>
	/// The delete is synchronous, so EndDelete has nothing to wait for and reports Success on the
	/// next frame.
	/// </summary>
	AsyncRequestError BeginDelete(WorkContext workContext)
	{
		AsyncRequestError err = AsyncRequestError.Success;

		if (!File.Exists(saveFilePath))
		{
			err = AsyncRequestError.LocalSaveDataServiceDeleteFileNotFound;
		}
		else
		{
			try
			{
				File.Delete(saveFilePath);
			}
			catch (Exception)
			{
				err = AsyncRequestError.LocalSaveDataServiceInternalFileOpenFail;
			}
		}

		return err;
	}

	AsyncRequestError EndDelete(WorkContext workContext)
	{
		AsyncRequestError err = AsyncRequestError.Success;

		return err;
	}

	/* 暗号化 */
	private byte[] CryptString(string str, string password, string salt)
	{
		// Encrypts the UTF-8 bytes in one TransformFinalBlock call. Any exception yields null,
		// which BeginSave reports as CryptFail.
		byte[] dest = null;

		try
		{
			RijndaelManaged rijndael = new RijndaelManaged();
			byte[] key, iv;
			// DecryptString repeats this derivation with the same inputs, which is how both sides
			// arrive at the same key and IV.
			GenerateKeyFromPassword(password, salt, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
			rijndael.Key = key;
			rijndael.IV = iv;

			byte[] src = System.Text.Encoding.UTF8.GetBytes(str);
			var encryptor = rijndael.CreateEncryptor();
			dest = encryptor.TransformFinalBlock(src, 0, src.Length);
			encryptor.Dispose();
		}
		catch (Exception)
		{
		}

		return dest;
	}

	/* 復号化 */
	private string DecryptString(byte[] buffer, string password, string salt)
	{
		// Reverses CryptString. A different key or altered bytes usually make TransformFinalBlock
		// throw on padding, which yields null and is reported as DecryptFail by EndLoad.
		string dest = null;

		try
		{
			RijndaelManaged rijndael = new RijndaelManaged();

			byte[] key, iv;

			GenerateKeyFromPassword(password, salt, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
			rijndael.Key = key;
			rijndael.IV = iv;

			var decryptor = rijndael.CreateDecryptor();
			byte[] src = decryptor.TransformFinalBlock(buffer, 0, buffer.Length);
			decryptor.Dispose();

			dest = System.Text.Encoding.UTF8.GetString(src);
		}
		catch (Exception)
		{
		}

		return dest;
	}

	/* Pbkdf2のRfc2898DeriveBytesを使ってkeyとivを生成 */
	private void GenerateKeyFromPassword(string password, string salt, int keySize, out byte[] key, int blockSize, out byte[] iv)
	{
		// PBKDF2 with 1000 iterations. The two GetBytes calls read one continuous output stream,
		// so the key takes the first keySize/8 bytes and the IV the next blockSize/8. With the
		// RijndaelManaged defaults of 256 and 128 bits, that is 32 key bytes followed by 16 IV
		// bytes. Swapping the calls changes both values. The salt text must encode to at least 8
		// bytes or the constructor throws.
		byte[] slt = System.Text.Encoding.UTF8.GetBytes(salt);
		Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(password, slt);
		rfc.IterationCount = 1000;
		key = rfc.GetBytes(keySize / 8);
		iv = rfc.GetBytes(blockSize / 8);
	}
}
